/*
 * Code-behind for the unit billing plan editor, a disposable dialog that saves or discards changes
 * and then closes and releases its view model. It subscribes to the nested view model's
 * incomplete-dimensioning event and shows a fixed notice only when the dimensioning service
 * confirms its licence. OK saves through the view model before closing, and Cancel closes without
 * saving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Styles.Generic.Behaviors;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ViewLayer.Views
{
    /// <summary>
    /// Interaction logic for EditUnitBillingPlanView.xaml
    /// </summary>
    public partial class EditUnitBillingPlanView:IDisposable, ICustomZoomAreas
    {
        /// <summary>
        /// This is public and set to null by Dispose, so callers must not use it after the view is
        /// closed.
        /// </summary>
        public EditUnitBillingPlanViewModel ViewModel;
        private readonly IShowMessage showMessage;
        private readonly IBillingPlanDimensioningUIService dimensionHelper;

        public EditUnitBillingPlanView(EditUnitBillingPlanViewModel viewModel, IShowMessage showMessage, IBillingPlanDimensioningUIService dimensionHelper)
        {
            // The view model and DataContext are set before InitializeComponent, so bindings
            // resolve against it while the XAML loads.
            ViewModel = viewModel;
            DataContext = viewModel;
            this.showMessage = showMessage;
            this.dimensionHelper = dimensionHelper;
            InitializeComponent();
            // This is raised on the nested Vm object, not on the outer view model.
            viewModel.Vm.IncompleteDimensioning += IncompleteDimensioningMessageDone;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void IncompleteDimensioningMessageDone(object sender, EventArgs e)
        {
            // The notice is suppressed entirely when the licence check fails; the event itself
            // carries no data that is read.
            if (dimensionHelper.VerifyLicence())
            {
                this.showMessage.ShowMessage("Zmodyfikowano rozbicia i\\lub konta w planie rozliczeń RMK. Dla zwymiarowanych nierozliczonych rat wartości wymiarów zostały usunięte.", null);
            }
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The save must come before CloseWindow, because Dispose there clears ViewModel.
            ViewModel.UpdateBillingPlan();
            CloseWindow();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            // close the window
            ViewHelper.CloseView(this, true);
            Dispose();
        }
        

        #region IDisposable

        /// <summary>
        /// The null check and the reset make repeated Dispose calls harmless.
        /// </summary>
        public void Dispose()
        {
            if (ViewModel != null)
                ViewModel.Dispose();

            ViewModel = null;
        }
        #endregion
    }
}
