/*
 * Code-behind for a small dialog that creates billings for the chosen billing plans and month. The
 * view model receives a close action, so it can end the dialog with a positive result itself.
 * Cancel ends it with a negative result instead. SetInitialData forwards the selected plans and
 * month straight to the view model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ViewLayer.Views
{
    public partial class BillingCreationView : UserControl
    {
        private readonly BillingCreationViewModel viewModel;

        public BillingCreationView(BillingCreationViewModel viewModel)
        {
            this.InitializeComponent();
            this.viewModel = viewModel;
            // This is handed to the view model so it can end the dialog with DialogResult true
            // once its work succeeds.
            this.viewModel.CloseDialogAction = this.Close;
            this.DataContext = this.viewModel;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            window.Height = 250;
            window.Width = 400;
            // Cancel gets the initial focus, so pressing Enter right away does not start creating
            // billings.
            this.CancelButton.Focus();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            window.DialogResult = false;
        }

        public void Close()
        {
            var window = Window.GetWindow(this);
            window.DialogResult = true;
        }

        public void SetInitialData(IList<BillingPlanRecord> selectedPlans, DateTime? selectedMonth)
        {
            this.viewModel.SetInitialData(selectedPlans, selectedMonth);
        }
    }
}
