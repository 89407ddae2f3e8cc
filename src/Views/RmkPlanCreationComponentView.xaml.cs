/*
 * Code-behind for a tree-grid view of billing-plan rows, driven by a view model taken from the
 * DataContext on each load. Loading subscribes to the view model, reloads it, restores the saved
 * grid layout and sorts by account. While the view model reports loading, the tree's expansion
 * state is saved and then reapplied, and selection changes decide which toolbar buttons show. The
 * plan-creation button and row double-clicks raise routed commands on the grid, and the command
 * handlers open dialogs through the shared module navigator. Grid layout is saved on unload, when
 * the frame closes, or on dispose.
 */
using DevExpress.Xpf.Grid;
using Prism.Events;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.ViewLayer.Helpers;
using Sage.PL.FK.Api.ViewLayer.Interfaces.Commands;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Sage.PL.RMK.ViewLayer.Services;
using System;
using System.Linq;
using System.Windows;

namespace Sage.PL.RMK.ViewLayer.Views
{
    /// <summary>
    /// Interaction logic for RmkPlanCreationComponentView.xaml
    /// </summary>
    public partial class RmkPlanCreationComponentView : IClosingAware, IAskBeforeClose, IClosingFrame, IDisposable
    {
        /// <summary>
        /// Set from the DataContext on each load and cleared on unload, so the handlers that use it
        /// expect the view to be loaded.
        /// </summary>
        private RmkPlanCreationComponentViewModel viewModel;
        private TreeListViewState treeListViewState;
        private IRmkModuleNavigator moduleNavigator;

        /// <summary>
        /// True once layout has been saved since the last restore, so unloading after ClosingFrame
        /// or Dispose does not save it again.
        /// </summary>
        private bool LayoutSettingsSaved = false;

        public RmkPlanCreationComponentView()
        {
            InitializeComponent();

            moduleNavigator = RmkModuleNavigator.Instance;
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            treeListViewState = new TreeListViewState(RmkPlanCreationGridTreeListView);

            // The DataContext must be this view model type here, because the cast gives null
            // otherwise and the next line dereferences it.
            viewModel = this.DataContext as RmkPlanCreationComponentViewModel;
            // Subscribing before Reload lets the IsLoading changes raised by that reload save and
            // restore the tree state.
            viewModel.PropertyChanged += OnViewModelPropertyChanged;

            viewModel.Reload();

            RestoreLayoutSettings();

            this.RmkPlanCreationGrid.Focus();

            // Set after the layout restore, so the grid ends up sorted ascending by account on
            // each load.
            this.AccountColumn.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!this.LayoutSettingsSaved)
            {
                this.SaveLayoutSettings();
            }

            viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            viewModel = null;
            // Only the local value is cleared, so the DataContext handed down by the container
            // comes back when the control is loaded again.
            this.ClearValue(DataContextProperty);
        }
        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // True stores the node expansion state before the rows are replaced, and false
            // reapplies it to the reloaded nodes.
            if (e.PropertyName == nameof(viewModel.IsLoading))
            {
                if (viewModel.IsLoading)
                {
                    treeListViewState.SaveState();
                }
                else
                {
                    treeListViewState.LoadState();
                }
            }
            if (e.PropertyName == nameof(viewModel.SelectedItem))
            {
                // A selected row with Id 0 shows only the Bo-plan button of the three, while any
                // other row, or no selection, shows the document and new-plan buttons instead.
                if (viewModel?.SelectedItem is not null && viewModel.SelectedItem.Id == 0)
                {
                    DocumentBarButton.IsVisible = false;
                    NewPlanBoBarButton.IsVisible = true;
                    NewPlanBarButton.IsVisible = false;
                }
                else
                {
                    DocumentBarButton.IsVisible = true;
                    NewPlanBoBarButton.IsVisible = false;
                    NewPlanBarButton.IsVisible = true;
                }
            }
        }

        private void CreateBillingPlan_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            moduleNavigator.ShowNewPlanDialog(viewModel.SelectedItem);
        }

        private void CreateBoBillingPlan_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            moduleNavigator.ShowBoBilingPlanCreationDialog(viewModel.SelectedItem);
        }

        private void NewPlanBarButton_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Raised with the grid as the target, so the command binding reached from the grid
            // handles it.
            RmkUICommands.CreateBillingPlan.Execute(null, this.RmkPlanCreationGrid);
        }
        private void DocumentBarButton_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Returns without action when no row has focus or the focused row is not a
            // DocumentRecord.
            if (!(this.RmkPlanCreationGrid.GetFocusedRow() is DocumentRecord record))
            {
                return;
            }

            moduleNavigator.OpenBillingDocument(record.DocumentId, record.DocumentYearId);
        }

        private void ExpandAllBarButton_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // IsExpanding stays true only while the nodes expand and is reset right after.
            viewModel.IsExpanding = true;

            RmkPlanCreationGridTreeListView.ExpandAllNodes();

            viewModel.IsExpanding = false;
        }
        private void CollapseAllBarButton_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            RmkPlanCreationGridTreeListView.CollapseAllNodes();
        }
        private void RefreshBarButton_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            viewModel.Reload();
        }
        private void ExpandBranchBarButton_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            viewModel.IsExpanding = true;

            // FocusedNode is null when no row has focus, and then nothing is expanded.
            RmkPlanCreationGridTreeListView.FocusedNode?.ExpandAll();

            viewModel.IsExpanding = false;
        }

        private void RmkPlanCreationGridTreeListView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (viewModel?.SelectedItem is null)
            {
                return;
            }

            // For example, a row with Id 0 and no account whose ParentAccountNumber equals its
            // AccountFullNumber starts a Bo plan, a row with Id 0 that has such child accounts
            // does nothing, and a row with a non-zero Id starts a normal plan.
            if (viewModel.SelectedItem.Id == 0 && !viewModel.Accounts.Any(x => x.ParentAccountNumber == viewModel.SelectedItem.AccountFullNumber))
            {
                RmkUICommands.CreateBoBillingPlan.Execute(null, this.RmkPlanCreationGrid);
            }

            if (viewModel.SelectedItem.Id != 0)
            {
                RmkUICommands.CreateBillingPlan.Execute(null, this.RmkPlanCreationGrid);
            }
        }

        #region LayoutSettings

        private void SaveLayoutSettings()
        {
            // Stored under the view's type name, the key RestoreLayoutSettings reads for this
            // class.
            GridControlHelper.SaveLayoutSettings(
                this.GetType().Name,
                RmkPlanCreationGrid,
                viewModel.SaveDefaultLayoutSettings);

            this.LayoutSettingsSaved = true;
        }
        private void RestoreLayoutSettings()
        {
            GridControlHelper.RestoreLayoutSettings(
                nameof(RmkPlanCreationComponentView),
                RmkPlanCreationGrid,
                viewModel.RestoreLastUsedLayoutSettings);

            // Cleared so the next unload saves the layout again.
            this.LayoutSettingsSaved = false;
        }

        #endregion LayoutSettings

        public bool CanClose()
        {
            // Closing is never blocked, and the layout is saved in ClosingFrame.
            return true;
        }
        public void ClosingFrame()
        {
            this.SaveLayoutSettings();
        }

        #region IDisposiable Support

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls save the layout only once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.SaveLayoutSettings();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
