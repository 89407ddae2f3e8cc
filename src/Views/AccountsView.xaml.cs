/*
 * Code-behind for a dialog that shows accounts in a tree grid, where the user marks which accounts
 * may be created. The expand/collapse button cycles the whole tree, and node events keep its state
 * flags in step with manual expanding. Three radio buttons set grid filters, and the grid's filter
 * state is read back to decide which radio button is checked. Ticking CanCreate on a row pushes
 * the same value down to every descendant. The grid layout is restored on load and saved on
 * dispose, and OK commits the view model before closing the window with a positive result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using Sage.PL.Common.Interfaces.Utilities;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Common.Controls;
using Sage.PL.FK.Api.ViewLayer.Helpers;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ViewLayer.Views
{
    public partial class AccountsView : UserControl, IDisposable, ICustomZoomAreas
    {
        private readonly AccountsViewModel viewModel;
        /// <summary>
        /// The tree is taken to start fully collapsed, so the first button click expands
        /// everything.
        /// </summary>
        private bool allNodesColapsed = true;
        private object colapseAllButtonContent;
        private object expandAllButtonContent;
        /// <summary>
        /// Set while a bulk expand or collapse runs. The per-node expanded and collapsed events
        /// then return early from SetColapsingExpanding instead of recomputing the state after
        /// every single node.
        /// </summary>
        private bool duringCollpasingExpanding;
        /// <summary>
        /// When both flags are false, the tree is in a mixed state: some nodes are expanded and
        /// some are collapsed.
        /// </summary>
        private bool allNodesExpanded;

        public AccountsView(AccountsViewModel viewModel)
        {
            this.InitializeComponent();
            this.viewModel = viewModel;
            this.DataContext = viewModel;

            // These two resources are swapped into ShowAllButton so its content always shows the
            // action the next click will take.
            this.expandAllButtonContent = this.FindResource("ExpandAllButtonContent");
            this.colapseAllButtonContent = this.FindResource("ColapseAllButtonContent");
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            window.Height = 500;
            window.Width = 780;
            window.MinHeight = 500;
            window.MinWidth = 780;
            // The layout is restored before the radio buttons are synced, because a restored
            // layout can bring back a saved filter and the radio buttons have to reflect it.
            this.RestoreLayoutSettings();
            this.CheckFilerRadioButtons();
        }

        private void SaveLayoutSettings()
        {
            GridControlHelper.SaveLayoutSettings(this.GetType().Name, this.AccountsGrid,
                this.viewModel.SaveDefaultLayoutSettings);
        }

        private void RestoreLayoutSettings()
        {
            GridControlHelper.RestoreLayoutSettings(this.GetType().Name,
                this.AccountsGrid, this.viewModel.RestoreLastUsedLayoutSettings);
        }

        private void CollpaseOrExpandAllButton_Click(object sender, RoutedEventArgs e)
        {
            this.CollapseOrExpandAllNodes();
        }

        /// <summary>
        /// Collapsed and mixed states both expand all nodes, and only a fully expanded tree gets
        /// collapsed. Each branch raises the flag around the bulk call and then sets both state
        /// flags and the button content itself.
        /// </summary>
        private void CollapseOrExpandAllNodes()
        {
            if (this.allNodesColapsed)
            {
                this.duringCollpasingExpanding = true;
                this.AccountsTreeListView.ExpandAllNodes();
                this.allNodesColapsed = false;
                this.allNodesExpanded = true;
                this.ShowAllButton.Content = this.colapseAllButtonContent;
                this.duringCollpasingExpanding = false;
            }
            else if (this.allNodesExpanded)
            {
                this.duringCollpasingExpanding = true;
                this.AccountsTreeListView.CollapseAllNodes();
                this.allNodesColapsed = true;
                this.allNodesExpanded = false;
                this.ShowAllButton.Content = this.expandAllButtonContent;
                this.duringCollpasingExpanding = false;
            }
            else if (!this.allNodesColapsed && !this.allNodesExpanded)
            {
                this.duringCollpasingExpanding = true;
                this.AccountsTreeListView.ExpandAllNodes();
                this.allNodesColapsed = false;
                this.allNodesExpanded = true;
                this.ShowAllButton.Content = this.colapseAllButtonContent;
                this.duringCollpasingExpanding = false;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            window.DialogResult = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The data is committed before DialogResult is set, because setting DialogResult
            // closes the dialog.
            this.viewModel.CommitDataCommand.Execute();
            var window = Window.GetWindow(this);
            window.DialogResult = true;
        }

        private void ShowAllRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this.AccountsGrid.FilterCriteria = null;
        }

        private void ShowCanCreateRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The filter text must match the strings CheckFilerRadioButtons compares against, or a
            // restored filter would leave no radio button checked.
            this.AccountsGrid.FilterCriteria = CriteriaOperator.TryParse("[CanCreate] = True");
        }

        private void ShowIsCreatingRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this.AccountsGrid.FilterCriteria = CriteriaOperator.TryParse("[IsCreating] = True");
        }

        /// <summary>
        /// Only the CanCreate column cascades. The new value from e.Value is copied to all
        /// descendants of the edited row.
        /// </summary>
        private void AccountsTreeListView_CellValueChanging(object sender, TreeListCellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "CanCreate")
            {
                var accountPosition = (AccountPositionViewModel)e.Row;
                AssignValueToChildren(accountPosition.FullAccountName, (bool)e.Value);
            }
        }

        /// <summary>
        /// Children are found by matching ParrentAccountName against the parent's FullAccountName,
        /// and each match is then handled recursively. For example, if A has a child B and B has a
        /// child C, ticking A sets B and then C. Each level scans the whole Accounts list.
        /// </summary>
        private void AssignValueToChildren(string accountName, bool value)
        {
            foreach (var child in this.viewModel.Accounts.Where(x=>x.ParrentAccountName == accountName))
            {
                child.CanCreate = value;
                this.AssignValueToChildren(child.FullAccountName, value);
            }
        }

        /// <summary>
        /// The layout is saved before the view model is disposed, while the grid still holds the
        /// user's current layout.
        /// </summary>
        public void Dispose()
        {
            this.SaveLayoutSettings();
            this.viewModel.Dispose();
        }

        /// <summary>
        /// A filter matching one of the two built-in criteria checks its radio button and hides the
        /// filter panel. Any other non-null filter leaves the radio buttons untouched.
        /// </summary>
        private void CheckFilerRadioButtons()
        {
            if (this.AccountsGrid.FilterCriteria == null)
            {
                this.ShowAllRadioButton.IsChecked = true;
            }
            else if (this.AccountsGrid.FilterCriteria.ToString() == "[IsCreating] = True")
            {
                this.AccountsTreeListView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
                this.ShowIsCreatingRadioButton.IsChecked = true;
            }
            else if (this.AccountsGrid.FilterCriteria.ToString() == "[CanCreate] = True")
            {
                this.AccountsTreeListView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
                this.ShowCanCreateRadioButton.IsChecked = true;
            }
        }

        /// <summary>
        /// The panel mode is reset to Default first, so a custom filter shows its panel again. A
        /// built-in filter is then hidden once more by CheckFilerRadioButtons.
        /// </summary>
        private void AccountsGrid_FilterChanged(object sender, RoutedEventArgs e)
        {
            this.AccountsTreeListView.ShowFilterPanelMode = ShowFilterPanelMode.Default;
            this.CheckFilerRadioButtons();
        }

        private void AccountsTreeListView_OnNodeCollapsed(object sender, TreeListNodeEventArgs e)
        {
            this.SetColapsingExpanding();
        }

        private void AccountsTreeListView_OnNodeExpanded(object sender, TreeListNodeEventArgs e)
        {
            this.SetColapsingExpanding();
        }

        /// <summary>
        /// The state is derived from the view's Nodes collection. A mixed state still shows the
        /// expand content, matching the click behaviour. If Nodes is empty, the first All check is
        /// true, so the tree counts as collapsed.
        /// </summary>
        private void SetColapsingExpanding()
        {
            if (this.duringCollpasingExpanding)
                return;

            if (this.AccountsTreeListView.Nodes.All(x => !x.IsExpanded))
            {
                this.allNodesColapsed = true;
                this.allNodesExpanded = false;
                this.ShowAllButton.Content = this.expandAllButtonContent;
            }
            else if (this.AccountsTreeListView.Nodes.All(x => x.IsExpanded))
            {
                this.allNodesColapsed = false;
                this.allNodesExpanded = true;
                this.ShowAllButton.Content = this.colapseAllButtonContent;
            }
            else
            {
                this.allNodesColapsed = false;
                this.allNodesExpanded = false;
                this.ShowAllButton.Content = this.expandAllButtonContent;
            }
        }

        private void AccountsTreeListView_CustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
        {
            if (e.Column.FieldName == "Account")
            {
                // Account values that are not strings reach the comparer as null through the as
                // cast. Setting Handled replaces the grid's default ordering.
                e.Result = new NumericStringComparer().Compare(e.Value1 as string, e.Value2 as string);
                e.Handled = true;
            }
        }
    }
}
