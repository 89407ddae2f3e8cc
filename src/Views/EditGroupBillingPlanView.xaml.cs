/*
 * Code-behind for the group billing plan editor, which adapts the billing accounts grid and links
 * grid summaries to the view model. The constructor sets the view model as DataContext, and a
 * one-time DataContextChanged handler then gives the view model the summary-refresh callbacks and
 * swaps in the percentage column. The grid's total for the Value column comes from the view
 * model's remaining value rather than from a sum. Closing the view disposes the view model and
 * clears the field, and the summary handler stops once that field is null.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using Prism.Commands;
using Sage.PL.Common.Styles.Generic.Behaviors;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ViewLayer.Views
{
    /// <summary>
    /// Interaction logic for EditGroupBillingPlanView.xaml
    /// </summary>
    public partial class EditGroupBillingPlanView
    {
        private EditGroupBillingPlanViewModel ViewModel;

        public EditGroupBillingPlanView(EditGroupBillingPlanViewModel viewModel)
        {
            InitializeComponent();

            // The handler is attached before the assignment below, so that assignment raises it
            // and wires the summary callbacks and the percentage column.
            this.DataContextChanged += OnDataContextChanged;

            // ViewModel is already assigned when DataContext changes, and the handler then
            // re-reads the same instance from e.NewValue.
            this.DataContext = ViewModel = viewModel;

            // The view model closes this view through the command, which runs the same
            // close-and-dispose path as Cancel.
            ViewModel.CloseView = new DelegateCommand (CloseWindow);

        }
        
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler detaches itself, so only the first DataContext is wired; a later
            // DataContext would keep the old callbacks and columns.
            this.DataContextChanged -= OnDataContextChanged;

            ViewModel = (EditGroupBillingPlanViewModel) e.NewValue;
            

            // The view model calls these delegates to force the grids to recompute their custom
            // totals after it changes data.
            ViewModel.UpdateTotalSummary = UpdateSummary;
            ViewModel.UpdateAutomaticAccountSummary = UpdateAutomaticAccountSummary;

            UpdateBillingAccountsGridColumns(ViewModel);

        }


        private void UpdateAutomaticAccountSummary()
        {
            this.AutomaticAccountingGridControl.UpdateTotalSummary();
        }
        private void UpdateSummary()
        {
            this.BillingAccountsGrid.UpdateTotalSummary();
        }

        /// <summary>
        /// The grid is taken to hold two base columns. With exactly two, the percentage column is
        /// only inserted at index 0. With any other count, column 0 is dropped first, so a grid of
        /// 3 columns goes to 2 and back to 3 with the new column first. The vm argument is not
        /// read.
        /// </summary>
        private void UpdateBillingAccountsGridColumns(InstallmentsCreationComponentViewModel vm)
        {
            // Value is not edited here, because percentages drive the amounts.
            BillingAccountsGrid.Columns.GetColumnByFieldName("Value").ReadOnly = true;
            var percentageCol = new DevExpress.Xpf.Grid.GridColumn
            {
                Header = "%",
                FieldName = "Percentage",
                VisibleIndex = 0,
                EditSettings = new DevExpress.Xpf.Editors.Settings.TextEditSettings()
                {
                    Mask = "N",
                    MaskType = DevExpress.Xpf.Editors.MaskType.Numeric,
                    MaskUseAsDisplayFormat = true
                }
            };
            if (BillingAccountsGrid.Columns.Count == 2)
            {
                BillingAccountsGrid.Columns.Insert(0, percentageCol);
                return;
            }
            BillingAccountsGrid.Columns.RemoveAt(0);
            BillingAccountsGrid.Columns.Insert(0, percentageCol);
        }

        private void BillingAccountsGrid_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            // Dispose clears ViewModel, so a summary pass after closing leaves the total unset.
            if (ViewModel == null)
                return;

            // For Value, the footer total shows the view model's remaining amount, not the column
            // sum; other fields keep the grid's own total.
            if (e.Item.FieldName == "Value")
                e.TotalValue = ViewModel.GetRemainingValue();
        }
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            // close the window
            ViewHelper.CloseView(this, true);
            // Dispose runs after the view is closed, so the view model is released with its
            // window.
            Dispose();
        }

        #region IDispose
        public void Dispose()
        {
            // The null check and the reset below make a second Dispose call do nothing.
            if (ViewModel != null)
                ViewModel.Dispose();

            ViewModel = null;
        }
        #endregion

        #region private methods
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.ShowWarningIfExists();
        }

        #endregion

        /// <summary>
        /// A checkbox change can alter whether the update command may run.
        /// </summary>
        private void CheckEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // The command's CanExecute depends on checkbox state, so bound buttons must re-query
            // it after each change.
            ViewModel.UpdateBillingPlansCommand.RaiseCanExecuteChanged();
        }
    }
}
