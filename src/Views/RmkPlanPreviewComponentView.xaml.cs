/*
 * Shows a billing plan preview in a DevExpress tree list, adds one column per additional field
 * definition from the view model, and keeps row selection and node check boxes in step with each
 * other. On load it takes the view model from DataContext and builds the columns and total
 * summaries. It then subscribes to the view model's property changes and its export and print
 * actions, applies the preview settings as a filter and as column visibility, and restores the
 * saved grid layout. OnUnloaded removes those subscriptions. Total summaries are added in pairs,
 * one tagged for all visible rows and one for checked rows, and the custom summary handler
 * computes them in one pass at the finalize step. Toolbar handlers turn the selected records into
 * billing plan identifiers and pass them to the view model, the dimensioning helper or the module
 * navigator, and Dispose saves the layout.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.TreeList;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using Microsoft.Win32;
using Sage.PL.FK.Api.BusinessLayer;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.BusinessLayer.Enums;
using Sage.PL.FK.Api.BusinessLayer.Extensions;
using Sage.PL.FK.Api.BusinessLayer.Models;
using Sage.PL.FK.Api.ViewLayer.Helpers;
using Sage.PL.RMK.ApplicationLayer.DTOs;
using Sage.PL.RMK.ApplicationLayer.Helpers;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Sage.PL.RMK.ViewLayer.Resources;
using Sage.PL.RMK.ViewLayer.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using AdditionalPlanDetailsColumnsCollection =
    System.Collections.ObjectModel.ObservableCollection<DevExpress.Xpf.Grid.GridColumn>;

namespace Sage.PL.RMK.ViewLayer.Views
{
    public partial class RmkPlanPreviewComponentView : UserControl, IDisposable
    {
        /// <summary>
        /// Tags that mark a total summary item as covering every visible row or only the checked
        /// rows; the custom summary handler returns early for items with any other tag.
        /// </summary>
        private const string ALL_ROWS_TAG = "AllRows";
        private const string SELECTED_ROWS_TAG = "SelectedRows";
        /// <summary>
        /// Set from the singleton in the constructor; opens documents and shows the billing
        /// dialogs.
        /// </summary>
        private IRmkModuleNavigator moduleNavigator;
        /// <summary>
        /// Field names shared by the static summary items and by SumStaticField's switch, so the
        /// two stay matched.
        /// </summary>
        private const string AmountName = "Amount";
        private const string CorrectionName = "Correction";

        private IEnumerable<AdditionalFieldsDefinition> additionalFieldsDefinitions;
        /// <summary>
        /// A deferred Select over the definitions, so each Contains call in the summary handler
        /// enumerates the definitions again.
        /// </summary>
        private IEnumerable<string> additionalFieldsDefinintionsNames;
        /// <summary>
        /// Exposed through AdditionalPlanDetailsColumns; OnLoaded fills it and OnUnloaded empties
        /// it.
        /// </summary>
        private AdditionalPlanDetailsColumnsCollection additionalPlanDetailsColumns = new AdditionalPlanDetailsColumnsCollection();
        private RmkPlanPreviewComponentViewModel viewModel;
        /// <summary>
        /// Created anew on each load for the current tree view; it saves view state when loading
        /// starts and restores it when loading ends.
        /// </summary>
        private TreeListViewState treeListViewState;
        
        /// <summary>
        /// Reentrancy guard: it is true while BindSelectionWithCheckboxStateChange changes check
        /// states, so the NodeCheckStateChanged events raised by those changes return at once.
        /// </summary>
        private bool areNodesBeingChecked;

        public RmkPlanPreviewComponentView()
        {
            this.InitializeComponent();
            this.moduleNavigator = RmkModuleNavigator.Instance;
        }

        /// <summary>
        /// Detaches every handler that OnLoaded attached, so that loading the control again does
        /// not leave two subscriptions to the same view model events.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            viewModel.PropertyChanged -= this.OnViewModelPropertyChanged;
            viewModel.ExportToExcelAction -= this.ExportToExcel;
            viewModel.PrintDataAction -= this.PrintData;
            this.TreeListViewRmkPlanPreview.CanSelectRow -= this.TreeListViewRmkPlanPreview_CanSelectRow;
            viewModel = null;
            // Only the local value is cleared, so the DataContext handed down by the container
            // comes back when the control is loaded again; OnLoaded builds the columns anew.
            this.ClearValue(DataContextProperty);
            // Pairs with CreateColumns in OnLoaded; without it a second load would add a second
            // set of additional columns.
            this.additionalPlanDetailsColumns.Clear();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            viewModel = this.DataContext as RmkPlanPreviewComponentViewModel;
            // The columns and summary items are built before the settings, the layout and the
            // subscriptions are applied, so all of those work on the full column set.
            this.CreateColumns(viewModel);
            viewModel.PropertyChanged += this.OnViewModelPropertyChanged;
            viewModel.ExportToExcelAction += this.ExportToExcel;
            viewModel.PrintDataAction += this.PrintData;
            this.summaryAccumulators.Clear();
            // Bound to the tree view as it is now; OnViewModelPropertyChanged uses it around each
            // reload.
            this.treeListViewState = new TreeListViewState(this.TreeListViewRmkPlanPreview);

            this.AdjustSettings(viewModel.PreviewSettings);
            // Runs after AdjustSettings and uses this control's type name as its key, the same key
            // SaveLayoutSettings writes under.
            this.RestoreLayoutSettings();
            this.RmkPlanPreviewGrid.Focus();

            // Attached last and removed again in OnUnloaded.
            this.TreeListViewRmkPlanPreview.CanSelectRow += this.TreeListViewRmkPlanPreview_CanSelectRow;
        }

        /// <summary>
        /// Refuses row selection while the right mouse button is down, so a right-click that opens
        /// the context menu leaves the selection, and the commands that act on it, unchanged.
        /// </summary>
        private void TreeListViewRmkPlanPreview_CanSelectRow(object sender, CanSelectRowEventArgs e)
        {
            if (Mouse.RightButton == MouseButtonState.Pressed)
            {
                e.CanSelectRow = false;
            }
        }

        /// <summary>
        /// Saves the grid layout under the control's type name; only Dispose calls it.
        /// </summary>
        private void SaveLayoutSettings()
        {
            GridControlHelper.SaveLayoutSettings(this.GetType().Name, this.RmkPlanPreviewGrid,
                this.viewModel.SaveDefaultLayoutSettings);
        }


        private void RestoreLayoutSettings()
        {
            GridControlHelper.RestoreLayoutSettings(this.GetType().Name, this.RmkPlanPreviewGrid,
                this.viewModel.RestoreLastUsedLayoutSettings);
        }

        /// <summary>
        /// Runs when the view model raises PrintDataAction. The range picks selected rows or all
        /// rows, and PrintAllNodes includes nodes whether or not they are expanded.
        /// </summary>
        private void PrintData(ReportRangeType range)
        {
            this.TreeListViewRmkPlanPreview.PrintSelectedRowsOnly = range == ReportRangeType.SelectedRows;
            this.TreeListViewRmkPlanPreview.PrintAllNodes = true;
            // With auto width off, columns keep their own widths, and smart vertical splitting on
            // a landscape page carries wide content over to further pages.
            this.TreeListViewRmkPlanPreview.PrintAutoWidth = false;
            
            var parentWindow = Window.GetWindow(this);
            var link = new PrintableControlLink(this.TreeListViewRmkPlanPreview)
            {
                Landscape = true,
                VerticalContentSplitting = VerticalContentSplitting.Smart,
                ReportHeaderTemplate = this.GetHeaderTemplate()
            };

            link.ShowPrintPreviewDialog(parentWindow);
        }

        /// <summary>
        /// Builds in code a template holding one TextEdit whose value is PrintHeader as it is at
        /// call time, so each print or export builds a fresh template; the Text target type makes
        /// the header export as text.
        /// </summary>
        private DataTemplate GetHeaderTemplate()
        {
            var dataTemplate = new DataTemplate();
            var factory = new FrameworkElementFactory(typeof(TextEdit));
            factory.SetValue(BaseEdit.EditValueProperty, this.viewModel.PrintHeader);
            factory.SetValue(ExportSettings.TargetTypeProperty, TargetType.Text);
            dataTemplate.VisualTree = factory;
            return dataTemplate;
        }

        /// <summary>
        /// Runs when the view model raises ExportToExcelAction; cancelling the file dialog returns
        /// before any view setting is changed.
        /// </summary>
        private void ExportToExcel(PrintOrExportSettings settings)
        {
            var filePicker = new SaveFileDialog
            {
                Filter = "Pliki MS Excel (*.xlsx)|*.xlsx",
            };

            if (filePicker.ShowDialog() != true)
            {
                return;
            }

            // Sets the same range flags as PrintData, because both export paths read the view's
            // print settings.
            this.TreeListViewRmkPlanPreview.PrintSelectedRowsOnly = settings.Range == ReportRangeType.SelectedRows;
            this.TreeListViewRmkPlanPreview.PrintAllNodes = true;
            // The alternative path exports the view itself, with a fixed sheet name and cells
            // written as values; the default path goes through a printable link so that the print
            // header is exported as well.
            if (settings.UseAlternativeExport)
            {
                var xlsxExportOptions = new XlsxExportOptions()
                {
                    SheetName = "RMK",
                    TextExportMode = TextExportMode.Value
                };
                this.TreeListViewRmkPlanPreview.ExportToXlsx(filePicker.FileName, xlsxExportOptions);
            }
            else
            {
                var link = new PrintableControlLink(this.TreeListViewRmkPlanPreview);
                link.ReportHeaderTemplate = this.GetHeaderTemplate();

                link.ExportToXlsx(filePicker.FileName);
            }

            if (settings.OpenFileAfterExport)
            {
                // Runs only when the settings ask for it; the path saved a moment earlier is
                // handed to Process.Start as it is.
                Process.Start(filePicker.FileName);
            }
        }

        /// <summary>
        /// Reacts to two properties only. IsLoading going true saves the tree view state before the
        /// reload replaces the data, and going false restores it afterwards.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(viewModel.PreviewSettings):
                    this.AdjustSettings(viewModel.PreviewSettings);
                    break;
                case nameof(viewModel.IsLoading):
                    if (viewModel.IsLoading)
                    {
                        treeListViewState.SaveState();
                    }
                    else
                    {
                        treeListViewState.LoadState();
                    }

                    break;
            }
        }

        /// <summary>
        /// Builds a filter string from the settings. For example, Confirmed together with
        /// DontShownFullyBilled gives "[IsConfirmed] = True AND [IsBilled] = False"; any other
        /// ShownBillingKind adds no condition.
        /// </summary>
        private void AdjustSettings(PreviewSettingsDto previewSettings)
        {
            var conditions = new List<string>();
            switch (previewSettings.ShownBillingKind)
            {
                case ShownBillingKind.Confirmed:
                    conditions.Add("[IsConfirmed] = True");
                    break;
                case ShownBillingKind.Unconfirmed:
                    conditions.Add("[IsConfirmed] = False");
                    break;
            }

            if (previewSettings.DontShownFullyBilled)
            {
                conditions.Add("[IsBilled] = False");
            }

            this.RmkPlanPreviewGrid.FilterCriteria =
                CriteriaOperator.TryParse(string.Join(" AND ", conditions));

            // Have and due column visibility is set from the settings on every call, so changing
            // the settings can bring these columns back.
            this.TurnHaveColumnsTo(previewSettings.HaveInstallments);

            this.TurnDueColumnsTo(previewSettings.DueInstallments);

            // Hides additional columns whose date differs from the chosen period. Columns without
            // a date, and every column when no period is chosen, keep their visibility, and this
            // loop never makes a column visible again.
            var period = previewSettings.Period;
            foreach (var column in this.RmkPlanPreviewGrid.Columns)
            {
                bool isSet = period != null;
                if (column is AdditionalColumn additionalColumn && additionalColumn.Date != null && isSet &&
                    additionalColumn.Date != period)
                {
                    column.Visible = false;
                }
            }
        }

        /// <summary>
        /// Order matters: the definitions and their names are stored first, because
        /// BuildAdditionalColumns and BuildSummary both read them.
        /// </summary>
        private void CreateColumns(RmkPlanPreviewComponentViewModel vm)
        {
            // The reversed order is the order in which the columns are built and their summary
            // items are added.
            this.additionalFieldsDefinitions = vm.GetAdditionalFieldsDefinitions().Reverse();
            this.additionalFieldsDefinintionsNames = this.additionalFieldsDefinitions.Select(x => x.Name);
            this.BuildAdditionalColumns(vm);
            this.SetUpGrayCollumns();
        }

        /// <summary>
        /// Applies one gray cell style to six fixed columns; FindResource throws if the resource
        /// key is not found.
        /// </summary>
        private void SetUpGrayCollumns()
        {
            var cellStyle = this.FindResource("GrayColumnCellStyle") as Style;
            this.DueBOGridColumn.CellStyle = cellStyle;
            this.HaveBOGridColumn.CellStyle = cellStyle;
            this.DueBZGridColumn.CellStyle = cellStyle;
            this.HaveBZGridColumn.CellStyle = cellStyle;
            this.PlanDueBZGridColumn.CellStyle = cellStyle;
            this.PlanHaveBZGridColumn.CellStyle = cellStyle;
        }

        /// <summary>
        /// The column type follows FieldType: Have gives a HaveGridColumn for its month, Due gives
        /// a DueGridColumn, and anything else gives a plain GridColumn. TurnHaveColumnsTo and
        /// TurnDueColumnsTo find columns by these types, so a plain column is never hidden by them.
        /// </summary>
        private void BuildAdditionalColumns(RmkPlanPreviewComponentViewModel vm)
        {
            var haveColumnCellStyle = this.FindResource("HaveColumnCellStyle") as Style;
            var dueColumnCellStyle = this.FindResource("DueColumnCellStyle") as Style;
            var columnStyle = this.FindResource("NumericGridColumnStyle") as Style;
            var printCellStyle = this.FindResource("NumericPrintCellStyle") as Style;

            foreach (var additionalFieldsDefinition in this.additionalFieldsDefinitions)
            {
                GridColumn columnToBuild = null;
                if (additionalFieldsDefinition.FieldType == FieldType.Have)
                {
                    columnToBuild = new HaveGridColumn(additionalFieldsDefinition.Month)
                    {
                        CellStyle = haveColumnCellStyle,
                    };
                }
                else if (additionalFieldsDefinition.FieldType == FieldType.Due)
                {
                    columnToBuild =
                        new DueGridColumn(additionalFieldsDefinition.Month) { CellStyle = dueColumnCellStyle };
                }
                else
                {
                    columnToBuild = new GridColumn();
                }

                columnToBuild.Header = additionalFieldsDefinition.Label;

                columnToBuild.Width = 80;
                columnToBuild.VisibleIndex = 5;
                columnToBuild.Style = columnStyle;
                columnToBuild.PrintCellStyle = printCellStyle;
                columnToBuild.FieldName = additionalFieldsDefinition.Name;
                // The cell binds through the record indexer to the Cost member. For a definition
                // named M1 the binding is "[M1].Cost" and sorting uses "M1.Cost"; filtering goes
                // by display text because the bound field holds a cost object.
                columnToBuild.Binding = new System.Windows.Data.Binding("[" + additionalFieldsDefinition.Name + "].Cost");
                columnToBuild.ColumnFilterMode =  ColumnFilterMode.DisplayText;
                columnToBuild.SortFieldName = additionalFieldsDefinition.Name + ".Cost";
                this.additionalPlanDetailsColumns.Add(columnToBuild);
            }

            // Runs once for each time the columns are built, after the definitions have been set.
            this.BuildSummary();
        }


        /// <summary>
        /// Runs between BeginUpdate and EndUpdate so the grid updates once, and Clear stops a
        /// second load from duplicating items. For example, three additional fields give 2 Account
        /// items, 16 static field items and 6 field items, 24 in all.
        /// </summary>
        private void BuildSummary()
        {
            var totalSummaries = this.RmkPlanPreviewGrid.TotalSummary;
            totalSummaries.BeginUpdate();
            totalSummaries.Clear();
            this.BuildStaticSummaryItems();

            foreach (var additionalFieldsDefinition in this.additionalFieldsDefinitions)
            {
                var allRowsSummaryItem = new GridSummaryItem
                {
                    FieldName = additionalFieldsDefinition.Name,
                    SummaryType = DevExpress.Data.SummaryItemType.Custom,
                    DisplayFormat = "{0:N}",
                    Tag = ALL_ROWS_TAG
                };
                
                totalSummaries.Add(allRowsSummaryItem);
                var selectedRowsSummaryItem = new GridSummaryItem
                {
                    FieldName = additionalFieldsDefinition.Name,
                    SummaryType = DevExpress.Data.SummaryItemType.Custom,
                    DisplayFormat = "{0:N}",
                    Tag = SELECTED_ROWS_TAG
                };
                totalSummaries.Add(selectedRowsSummaryItem);
            }

            totalSummaries.EndUpdate();
        }
        
        /// <summary>
        /// The Account items only carry a label: the summary handler sets their value to 0, and
        /// their display format has no placeholder, so only the text shows.
        /// </summary>
        private void BuildStaticSummaryItems()
        {
            this.RmkPlanPreviewGrid.TotalSummary.Add(new GridSummaryItem()
            {
                FieldName = "Account",
                SummaryType = DevExpress.Data.SummaryItemType.Custom,
                DisplayFormat = "Suma wszystkich",
                Tag = ALL_ROWS_TAG,
            });

            this.RmkPlanPreviewGrid.TotalSummary.Add(new GridSummaryItem()
            {
                FieldName = "Account",
                SummaryType = DevExpress.Data.SummaryItemType.Custom,
                DisplayFormat = "Suma zaznaczonych",
                Tag = SELECTED_ROWS_TAG,
            });
            
            // Each name here needs a matching arm in SumStaticField; a name without one always
            // sums to 0.
            var fieldNames = new[]
            {
                AmountName, CorrectionName, "HaveBO", "DueBO", "HaveBZ", "DueBZ", "PlanHaveBZ", "PlanDueBZ",
            };

            foreach (var fieldName in fieldNames)
            {
                this.RmkPlanPreviewGrid.TotalSummary.Add(new GridSummaryItem()
                {
                    FieldName = fieldName,
                    SummaryType = DevExpress.Data.SummaryItemType.Custom,
                    DisplayFormat = "{0:N}",
                    Tag = ALL_ROWS_TAG
                });
                
                this.RmkPlanPreviewGrid.TotalSummary.Add(new GridSummaryItem()
                {
                    FieldName = fieldName,
                    SummaryType = DevExpress.Data.SummaryItemType.Custom,
                    DisplayFormat = "{0:N}",
                    Tag = SELECTED_ROWS_TAG
                });
            }
        }

        public AdditionalPlanDetailsColumnsCollection AdditionalPlanDetailsColumns
        {
            get { return this.additionalPlanDetailsColumns; }
        }

        /// <summary>
        /// The filter changes which nodes are visible, so selection is rebuilt from the visible
        /// check boxes and the totals, which count only visible rows, are computed again.
        /// </summary>
        private void RmkPlanPreviewGrid_OnFilterChanged(object sender, RoutedEventArgs e)
        {
            this.SynchronizeCheckboxesWithSelection();

            this.RmkPlanPreviewGrid.UpdateTotalSummary();
        }

        /// <summary>
        /// Rebuilds selection from scratch within one selection batch. Checked and indeterminate
        /// nodes (IsChecked not false) are selected, and each node's parent check state is worked
        /// out again; finally makes sure EndSelection runs even if an exception is thrown.
        /// </summary>
        private void SynchronizeCheckboxesWithSelection()
        {
            try
            {
                this.RmkPlanPreviewGrid.BeginSelection();
                this.RmkPlanPreviewGrid.UnselectAll();
                var nodes = TreeListViewHelper.GetVisibleNodes(this.TreeListViewRmkPlanPreview);
                foreach (var node in nodes)
                {
                    bool isChecked = node.IsChecked != false;

                    if (isChecked)
                    {
                        this.RmkPlanPreviewGrid.SelectItem(node.RowHandle);
                    }

                    this.SetParentNodeCheck(node);
                }
            }
            finally
            {
                this.RmkPlanPreviewGrid.EndSelection();
            }
        }

        /// <summary>
        /// Updates the affected row's check box, tells the view model that PlanDetailsSelected has
        /// changed, and recomputes the totals.
        /// </summary>
        private void RmkPlanPreviewGrid_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            this.BindCheckboxesWithSelectionChange(e);

            this.viewModel?.OnPropertyChanged(nameof(this.viewModel.PlanDetailsSelected));

            this.RmkPlanPreviewGrid.UpdateTotalSummary();
        }

        /// <summary>
        /// Maps the controller row to its node and then changes only leaf check boxes. A parent
        /// that is unselected while checked or indeterminate is selected again, so a parent's
        /// selection follows its check state rather than the click; actions other than Add and
        /// Remove do nothing.
        /// </summary>
        private void BindCheckboxesWithSelectionChange(GridSelectionChangedEventArgs e)
        {
            var currentNode = this.TreeListViewRmkPlanPreview.GetNodeByRowHandle(e.ControllerRow);

            if (currentNode == null)
            {
                return;
            }

            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    if (!currentNode.HasChildren)
                    {
                        currentNode.IsChecked = true;
                    }

                    break;
                case CollectionChangeAction.Remove:
                    if (!currentNode.HasChildren)
                    {
                        currentNode.IsChecked = false;
                    }

                    if (currentNode.HasChildren && currentNode.IsChecked != false)
                    {
                        this.RmkPlanPreviewGrid.SelectItem(currentNode.RowHandle);
                    }

                    break;
            }
        }

        private void TreeListViewRmkPlanPreview_NodeCheckStateChanged(object sender, TreeListNodeEventArgs e)
        {
            this.BindSelectionWithCheckboxStateChange(e);
        }

        /// <summary>
        /// Walks up to the root one level per recursive call. Siblings that differ from the node,
        /// or an indeterminate node, make the parent indeterminate and selected; all siblings true
        /// make it checked and selected; all false make it unchecked and unselected. For example,
        /// children true and false make the parent null, and the grandparent then sees a null child
        /// and becomes null too.
        /// </summary>
        private void SetParentNodeCheck(TreeListNode node)
        {
            var parent = node.ParentNode;
            if (parent != null)
            {
                if (parent.Nodes.Any(x => x.IsChecked != node.IsChecked) || node.IsChecked == null)
                {
                    this.RmkPlanPreviewGrid.SelectItem(parent.RowHandle);
                    parent.IsChecked = null;
                }
                else if (node.IsChecked == true)
                {
                    if (parent.Nodes.All(x => x.IsChecked == true))
                    {
                        this.RmkPlanPreviewGrid.SelectItem(parent.RowHandle);
                        parent.IsChecked = true;
                    }
                }
                else if (node.IsChecked == false)
                {
                    if (parent.Nodes.All(x => x.IsChecked == false))
                    {
                        this.RmkPlanPreviewGrid.UnselectItem(parent.RowHandle);
                        parent.IsChecked = false;
                    }
                }

                this.SetParentNodeCheck(parent);
            }
        }

        /// <summary>
        /// Pushes a checked or unchecked state down through visible children only, so children
        /// hidden by the filter keep their state; an indeterminate node changes nothing below it.
        /// </summary>
        private void SetVisibleChildrenNodeCheckAndSelection(TreeListNode node)
        {
            if (node.HasVisibleChildren)
            {
                if (node.IsChecked == true)
                {
                    foreach (var child in node.Nodes.Where(x => x.IsVisible))
                    {
                        child.IsChecked = true;
                        this.RmkPlanPreviewGrid.SelectItem(child.RowHandle);

                        this.SetVisibleChildrenNodeCheckAndSelection(child);
                    }
                }
                else if (node.IsChecked == false)
                {
                    foreach (var child in node.Nodes.Where(x => x.IsVisible))
                    {
                        child.IsChecked = false;
                        this.RmkPlanPreviewGrid.UnselectItem(child.RowHandle);
                        this.SetVisibleChildrenNodeCheckAndSelection(child);
                    }
                }
            }
        }

        /// <summary>
        /// An indeterminate node counts as selected; only an unchecked one is unselected.
        /// </summary>
        private void SetNodeSelection(TreeListNode node)
        {
            if (node.IsChecked == false)
            {
                this.RmkPlanPreviewGrid.UnselectItem(node.RowHandle);
            }
            else
            {
                this.RmkPlanPreviewGrid.SelectItem(node.RowHandle);
            }
        }

        /// <summary>
        /// Within one selection batch, it first sets the children, then the ancestors, then the
        /// node itself, with the guard blocking the check events that these steps raise.
        /// </summary>
        private void BindSelectionWithCheckboxStateChange(TreeListNodeEventArgs e)
        {
            if (this.areNodesBeingChecked)
            {
                return;
            }

            this.areNodesBeingChecked = true;
            this.RmkPlanPreviewGrid.BeginSelection();
            this.SetVisibleChildrenNodeCheckAndSelection(e.Node);

            this.SetParentNodeCheck(e.Node);

            this.SetNodeSelection(e.Node);
            this.RmkPlanPreviewGrid.EndSelection();
            this.areNodesBeingChecked = false;
        }



        /// <summary>
        /// Double-clicks outside a column are ignored; the clicked column's value is read from the
        /// focused record through its indexer.
        /// </summary>
        private void TreeListViewRmkPlanPreview_OnRowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.HitInfo.Column == null)
            {
                return;
            }

            var row = (BillingPlanRecord)((TreeListView)sender).FocusedRow;

            if (row != null)
            {
                var cellValue = row[e.HitInfo.Column.FieldName];
                this.OpenDocument(row, cellValue);
            }
        }

        /// <summary>
        /// A cell that is not a billed installment cost opens the row's creation document, or, when
        /// the row has no such document, the creation dialog filled from the row's data. A billed
        /// cost opens the billing document that billed it, and only when both its ids are known.
        /// </summary>
        private void OpenDocument(BillingPlanRecord row, object cellValue)
        {
            // Rows with no creation document and an Id that is not a GUID (account rows) open nothing.
            if (row.DocumentId == null && (row.Id == null || !row.Id.ToString().IsGuid()))
            {
                return;
            }

            if (cellValue is not BillingInstallmentCost cost || !cost.IsBilled)
            {
                if (row.DocumentId == null)
                {
                    moduleNavigator.ShowBoBilingPlanCreationDialogForPreview(row.ParentAccountNumber,
                        row.DocumentName, row.DocumentDate.Value, row.Side, row.Amount.Value);
                    return;
                }

                moduleNavigator.OpenBillingDocument(row.DocumentId.Value, row.DocumentYearId.Value);
                return;
            }

            var billingDocumentId = cost.BillingDocumentId;
            var billingDocumentYearId = cost.BillingDocumentYearId;

            if (billingDocumentId == null || billingDocumentYearId == null)
            {
                return;
            }

            moduleNavigator.OpenBillingDocument(billingDocumentId.Value, billingDocumentYearId.Value);
        }

        /// <summary>
        /// Skips records by the same rule as OpenDocument. A record with a creation document is
        /// identified by document, record and year ids; one without it is identified by the GUID
        /// parsed from its Id. The order follows PlanDetailsSelected.
        /// </summary>
        private IList<BillingPlanId> GetSelectedBillingPlanIds()
        {
            var billingPlanIds = new List<BillingPlanId>();
            foreach (var item in this.viewModel.PlanDetailsSelected)
            {
                if (item.DocumentId == null && (item.Id == null || !item.Id.ToString().IsGuid()))
                {
                    continue;
                }

                if (item.DocumentId != null)
                {
                    var billingPlanId =
                        BillingPlanId.ForBillingPlanWithCreationDocumentOfValue(item.DocumentId.Value,
                            item.RecordId.Value, item.DocumentYearId.Value);
                    billingPlanIds.Add(billingPlanId);
                }
                else
                {
                    var billingPlanId =
                        BillingPlanId.ForBillingPlanWithEmptyCreationDocumentOfValueId(new Guid(item.Id.ToString()));
                    billingPlanIds.Add(billingPlanId);
                }
            }

            return billingPlanIds;
        }

        /// <summary>
        /// Only confirmed records with an empty AccountNumber are billed. The first month is the
        /// month of the right-clicked billing column if set, else the earliest non-null
        /// FirstUnbilledMonth, else the first record's FirstMonth. For example, one record with
        /// month A and another with null gives month A.
        /// </summary>
        private void BarItem_OnBillClick(object sender, ItemClickEventArgs e)
        {
            var billingPlanRecords = ((RmkPlanPreviewComponentViewModel)this.RmkPlanPreviewGrid.DataContext)
                .PlanDetailsSelected.Where(x => string.IsNullOrEmpty(x.AccountNumber) && x.IsConfirmed == true).ToList();
            
            var firstMonth =
                this.viewModel.FocusedBillingColumnMonth ??
                (!billingPlanRecords.Any() ? null : new DateTime?(billingPlanRecords.Min(p => p.FirstUnbilledMonth) ?? billingPlanRecords[0].FirstMonth));
            // The conditional above already yields null for an empty list, so this check runs
            // after firstMonth and only stops the dialog from opening.
            if (!billingPlanRecords.Any())
            {
                return;
            }

            var result = this.moduleNavigator.ShowBillingCreationDialog(billingPlanRecords,
                firstMonth);
            
            // The view model reloads only when the dialog returns true; false or null leaves the
            // data as it is.
            if (result != null && result.Value)
            {
                this.viewModel.ReloadAsync();
            }
        }

        private void BarItem_OnUnlockClick(object sender, ItemClickEventArgs e)
        {
            var selectedBillingPlanIds = this.GetSelectedBillingPlanIds();
            this.viewModel.UnlockBillingPlans(selectedBillingPlanIds);
        }

        /// <summary>
        /// The ids are collected before the checks; both the permission check and the licence check
        /// must pass before the dialog opens.
        /// </summary>
        private void BarItem_OnDimensionClick(object sender, ItemClickEventArgs e)
        {
            var selectedBillingPlanIds = this.GetSelectedBillingPlanIds();

            if (!DimensionHelper.Instance.VerfiyPermision() || !DimensionHelper.Instance.VerifyLicence())
            {
                return;
            }

            DimensionHelper.Instance.ShowDimensioningDialog(selectedBillingPlanIds.ToList(), null);
        }

        private void BarItem_OnConfirmClick(object sender, ItemClickEventArgs e)
        {
            var selectedBillingPlanIds = this.GetSelectedBillingPlanIds();
            this.viewModel.ConfirmBillingPlans(selectedBillingPlanIds);
        }

        /// <summary>
        /// The view model deletes the selected plans, and then a reload is started.
        /// </summary>
        private void BarItem_OnDeleteClick(object sender, ItemClickEventArgs e)
        {
            var selectedBillingPlanIds = this.GetSelectedBillingPlanIds();
            this.viewModel.DeleteBillingPlans(selectedBillingPlanIds);
            this.viewModel.ReloadAsync();
        }

        /// <summary>
        /// The column comes from the context menu's cell info and the record from the focused row,
        /// then the same path as a double-click is followed.
        /// </summary>
        private void BarItem_OnDocumentClick(object sender, ItemClickEventArgs e)
        {
            var row = this.TreeListViewRmkPlanPreview.FocusedRow as BillingPlanRecord;
            var menuInfo = e.Item.DataContext as GridCellMenuInfo;
            var column = menuInfo?.Column;

            var cost = row[column.FieldName];

            this.OpenDocument(row, cost);
        }

        /// <summary>
        /// Hides the columns at once and stores a settings copy with the due flag cleared, so the
        /// choice lasts beyond this one call.
        /// </summary>
        private void BarItem_OnHideDueColumnsClick(object sender, ItemClickEventArgs e)
        {
            this.TurnDueColumnsTo(false);
            this.viewModel.PreviewSettings = this.viewModel.PreviewSettings.SetDueInstallments(false);
        }

        /// <summary>
        /// Matches columns by type only, so every DueGridColumn changes, whatever its month.
        /// </summary>
        private void TurnDueColumnsTo(bool value)
        {
            foreach (var column in this.RmkPlanPreviewGrid.Columns)
            {
                if (column is DueGridColumn)
                {
                    column.Visible = value;
                }
            }
        }

        private void BarItem_OnHideHaveColumnsClick(object sender, ItemClickEventArgs e)
        {
            this.TurnHaveColumnsTo(false);
            this.viewModel.PreviewSettings = this.viewModel.PreviewSettings.SetHaveInstallments(false);
        }

        private void TurnHaveColumnsTo(bool value)
        {
            foreach (var column in this.RmkPlanPreviewGrid.Columns)
            {
                if (column is HaveGridColumn)
                {
                    column.Visible = value;
                }
            }
        }

        /// <summary>
        /// IsExpanding is true only while the expand call runs.
        /// </summary>
        private void BarItem_OnExpandAllClick(object sender, ItemClickEventArgs e)
        {
            this.viewModel.IsExpanding = true;
            this.TreeListViewRmkPlanPreview.ExpandAllNodes();
            this.viewModel.IsExpanding = false;
        }

        private void BarItem_OnCollapseAllClick(object sender, ItemClickEventArgs e)
        {
            this.TreeListViewRmkPlanPreview.CollapseAllNodes();
        }

        private void BarItem_OnExpandBranchClick(object sender, ItemClickEventArgs e)
        {
            this.viewModel.IsExpanding = true;
            this.TreeListViewRmkPlanPreview.FocusedNode?.ExpandAll();
            this.viewModel.IsExpanding = false;
        }

        /// <summary>
        /// Starts a reload and empties the accumulator dictionary, as OnLoaded does.
        /// </summary>
        private void BarItem_OnRefreshClick(object sender, ItemClickEventArgs e)
        {
            this.viewModel.ReloadAsync();
            this.summaryAccumulators.Clear();
        }

        private void ShowDueBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.TurnDueColumnsTo(true);
            this.viewModel.PreviewSettings = this.viewModel.PreviewSettings.SetDueInstallments(true);
        }

        private void ShowHaveBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.TurnHaveColumnsTo(true);
            this.viewModel.PreviewSettings = this.viewModel.PreviewSettings.SetHaveInstallments(true);
        }

        /// <summary>
        /// DimensioningStatus is shown as text from the resources. A parent node with no value of
        /// its own shows its node summary for the column, and stays blank when the summary is null,
        /// or zero while no child has a value. For example, children all null give a summary of 0,
        /// which shows as blank.
        /// </summary>
        private void TreeListViewRmkPlanPreview_CustomColumnDisplayText(object sender,
            TreeListCustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == "DimensioningStatus")
            {
                e.DisplayText = GetDimensioningStatusAsText((BillingPlanDimensioningStatus)e.Value);
            }
            else if (e.Node != null && e.Node.HasChildren && e.Value == null)
            {
                foreach (var summary in this.TreeListViewRmkPlanPreview.NodeSummary)
                {
                    if (e.Column.FieldName == summary.FieldName)
                    {
                        var isSubAccount = e.Node.Nodes.Any(x => 
                            (x.Content as BillingPlanRecord)[summary.FieldName] != null);

                        var cost = this.TreeListViewRmkPlanPreview.GetNodeSummaryValue(e.Node, summary);
                        e.DisplayText = cost == null || (!isSubAccount && (decimal)cost == 0) ? string.Empty : $"{cost:N}";
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the text by enum name; when none is found, None gives null, so the cell is
        /// blank, and any other value shows its enum name.
        /// </summary>
        private string GetDimensioningStatusAsText(BillingPlanDimensioningStatus billingPlanDimensioningStatus)
        {
            var text = BillingPlanDimensioningStatusResources.ResourceManager.GetString(
                billingPlanDimensioningStatus.ToString());

            if (text != null)
            {
                return text;
            }

            if (billingPlanDimensioningStatus == BillingPlanDimensioningStatus.None)
            {
                return null;
            }

            return billingPlanDimensioningStatus.ToString();
        }


        /// <summary>
        /// Uses the conditional formatting value as the row appearance and marks the event handled,
        /// so the view keeps that value.
        /// </summary>
        private void TreeListViewRmkPlanPreview_CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
        {
            e.Result = e.ConditionalValue;
            e.Handled = true;
        }



        /// <summary>
        /// Saves the layout only on the first Dispose(true); later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.SaveLayoutSettings();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }

        /// <summary>
        /// Stops the menu for one specific row handle. Otherwise it stores the date of the clicked
        /// additional column, or null for any other column, which the bill command then uses as its
        /// first month.
        /// </summary>
        private void TreeListViewRmkPlanPreview_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            TreeListView view = (TreeListView)sender;
            TreeListViewHitInfo hitInfo = view.CalcHitInfo(e.TargetElement as DependencyObject);
            if (hitInfo.InRow && hitInfo.RowHandle == -2147483645)
            {
                e.Handled = true;
                return;
            }

            if (hitInfo.InRow && hitInfo.Column != null && this.viewModel != null)
            {
                var matchingColumn = AdditionalPlanDetailsColumns?
                    .OfType<AdditionalColumn>()
                    .FirstOrDefault(col => col.FieldName == hitInfo.Column.FieldName);

                this.viewModel.FocusedBillingColumnMonth = matchingColumn?.Date;
            }
        }
        
        /// <summary>
        /// Start sets the total to 0, and Finalize computes the whole value in one pass over the
        /// visible records, either all visible items or the visible checked nodes. Account items
        /// get 0, additional fields are summed through SumCosts, and the static fields through
        /// SumStaticField.
        /// </summary>
        private void TreeListViewRmkPlanPreview_OnCustomSummary(object sender, TreeListCustomSummaryEventArgs e)
        {
            if (e.IsTotalSummary && sender is TreeListView treeListView && e.SummaryItem?.Tag != null)
            {
                var isAllRows = e.SummaryItem.Tag.Equals(ALL_ROWS_TAG);
                var isSelectedRows = e.SummaryItem.Tag.Equals(SELECTED_ROWS_TAG);
                if (!isSelectedRows && !isAllRows)
                {
                    return;
                }

                if (e.IsTotalSummary && e.SummaryProcess == CustomSummaryProcess.Start)
                {
                    e.TotalValue = 0m;
                }

                if (e.SummaryProcess == CustomSummaryProcess.Finalize)
                {
                    var isAdditionalField = this.additionalFieldsDefinintionsNames.Contains(e.SummaryItem.FieldName);
                    decimal result;
                    IEnumerable<BillingPlanRecord> selectedRows;
                    if (isAllRows)
                    {
                        selectedRows = treeListView.DataControl.VisibleItems.Cast<BillingPlanRecord>().ToList();
                    }
                    else
                    {
                        selectedRows = treeListView.GetVisibleCheckedNodes()
                            .Select(node => node.Content).Cast<BillingPlanRecord>().ToList();
                    }

                    if (e.SummaryItem.FieldName == "Account")
                    {
                        result = 0;
                    }
                    else if (isAdditionalField)
                    {
                        result = BillingInstallmentCostCalculationHelper.SumCosts(selectedRows, e.SummaryItem.FieldName);
                    }
                    else
                    {
                        result = SumStaticField(selectedRows, e.SummaryItem.FieldName);
                    }

                    e.TotalValue = result;
                    e.IsTotalValueReady = true;
                }
            }
        }
        
        /// <summary>
        /// Null values count as 0, and a field name without a matching arm gives 0.
        /// </summary>
        private static decimal SumStaticField(IEnumerable<BillingPlanRecord> items, string fieldName)
        {
            return fieldName switch
            {
                AmountName => items.Sum(x => x.Amount.GetValueOrDefault()),
                CorrectionName => items.Sum(x => x.Correction.GetValueOrDefault()),
                "HaveBO" => items.Sum(x => x.HaveBO.GetValueOrDefault()),
                "DueBO" => items.Sum(x => x.DueBO.GetValueOrDefault()),
                "HaveBZ" => items.Sum(x => x.HaveBZ.GetValueOrDefault()),
                "DueBZ" => items.Sum(x => x.DueBZ.GetValueOrDefault()),
                "PlanHaveBZ" => items.Sum(x => x.PlanHaveBZ.GetValueOrDefault()),
                "PlanDueBZ" => items.Sum(x => x.PlanDueBZ.GetValueOrDefault()),
                _ => 0m
            };
        }

        private readonly Dictionary<string, decimal> summaryAccumulators = new Dictionary<string, decimal>();
        private bool disposedValue;

        /// <summary>
        /// When focus leaves a parent node whose check is false, that node is unselected, so
        /// focusing a parent does not leave it selected against its check box; indeterminate
        /// parents are left as they are.
        /// </summary>
        private void RmkPlanPreviewGrid_OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            void UnselectUncheckedParentNode()
            {
                var currentNode = this.TreeListViewRmkPlanPreview.GetNodeByContent(e.OldItem);
                if (currentNode == null)
                {
                    return;
                }

                if (currentNode.HasChildren && false == currentNode.IsChecked)
                {
                    this.RmkPlanPreviewGrid.UnselectItem(currentNode.RowHandle);
                }
            }

            UnselectUncheckedParentNode();
        }
    }
}
