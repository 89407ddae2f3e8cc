/*
 * Code-behind for a dialog that sets up a billing plan for an account without a source document.
 * In the normal path, Initialize passes the selected record and a close callback to the view
 * model. InitializeForPreview instead fills the view model directly and locks the form: the set
 * button is hidden, the radio buttons cannot be changed, and Cancel becomes a Close label. Both
 * Cancel and CloseView close the window without setting DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ViewLayer.Views
{
    public partial class BillingPlanWithoutDocumentCreationView : UserControl
    {
        private readonly BillingPlanWithoutDocumentCreationViewModel viewModel;

        public BillingPlanWithoutDocumentCreationView(BillingPlanWithoutDocumentCreationViewModel viewModel)
        {
            this.InitializeComponent();
            this.viewModel = viewModel;
            this.DataContext = this.viewModel;
        }

        public void Initialize(DocumentRecord selectedRecord)
        {
            // CloseView is passed as the callback, so the view model decides when the window
            // closes.
            this.viewModel.Initialize(selectedRecord, this.CloseView);
        }

        private void BillingPlanWithoutDocumentCreationView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            window.Height = 300;
            window.Width = 700;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            window.Close();
        }

        public void CloseView()
        {
            var window = Window.GetWindow(this);
            window.Close();
        }

        /// <summary>
        /// This is a read-only preview. ReadOnly is set on the view model, and the controls handled
        /// here are also disabled by hand.
        /// </summary>
        internal void InitializeForPreview(string accountFullNumber, string description, DateTime date,
            DocumentSide side, decimal cost)
        {
            this.viewModel.AccountNumber = accountFullNumber;
            this.viewModel.Description = description;
            this.viewModel.Date = date;
            // The view model takes the underlying side value, not the DocumentSide object itself.
            this.viewModel.DocumentSide = side.DocumentSideValue;
            this.viewModel.Cost = cost;
            this.viewModel.ReadOnly = true;
            this.SetButton.Visibility = Visibility.Collapsed;
            this.CancelButton.Content = "Zamknij";
            // The radio buttons are made neither focusable nor hit-testable rather than disabled.
            // This blocks both keyboard and mouse changes.
            this.DueRadioButton.Focusable = false;
            this.HaveRadioButton.Focusable = false;
            this.DueRadioButton.IsHitTestVisible = false;
            this.HaveRadioButton.IsHitTestVisible = false;
        }
    }
}
