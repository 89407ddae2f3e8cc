/*
 * Hosts a two-step wizard for creating a billing plan, swapping two component view models in and
 * out of one content presenter. Step one shows the installment-creation criteria and step two the
 * unit billing plan. Moving forward builds the plan in the view model, and moving back resets it
 * after the user agrees to drop any correction documents. Finish and Dimension both run the view
 * model's apply command before closing. Dimension also requires the permission and licence checks
 * to pass, then opens the dimensioning dialog for the new plan's id. Closing always disposes the
 * view model and clears the data context.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Controls.Utilities;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Styles.Generic.Behaviors;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Sage.PL.Users.Interfaces.Services;

namespace Sage.PL.RMK.ViewLayer.Views
{
    /// <summary>
    /// Interaction logic for NewPlanMasterView.xaml
    /// </summary>
    public partial class NewPlanMasterView : UserControl, IDisposable, ICustomZoomAreas
    {
        private ILoginService loginService;
        private IPermissionsManager permissionsManager;
        public NewPlanMasterViewModel ViewModel;
        private readonly IShowMessage showMessageService;
        private readonly IBillingPlanDimensioningUIService dimensionHelper;

        public NewPlanMasterView(NewPlanMasterViewModel viewModel, IShowMessage showMessageService, ILoginService loginService, IPermissionsManager permissionsManager, IBillingPlanDimensioningUIService dimensionHelper)
        {
            InitializeComponent();
            // The presenter starts out showing the data context. SwitchToFirstComponent replaces
            // it with the criteria component once the view has loaded.
            ViewContentPresenter.Content = DataContext;
            ViewModel = viewModel;


            this.showMessageService = showMessageService;
            this.loginService = loginService;
            this.permissionsManager = permissionsManager;
            this.dimensionHelper = dimensionHelper;
        }

        /// <summary>
        /// Shows the criteria step, then asks the view model to initialize that step's component.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SwitchToFirstComponent();
            ViewModel.InitializeInstallmentsCreationComponentViewModel();
        }

        /// <summary>
        /// If correction documents exist, going back needs the user's consent to clear them. Any
        /// answer other than Yes returns early and leaves the second step on screen unchanged.
        /// </summary>
        private void BackwardButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.HasCorrectionDocuments())
            {
                if(showMessageService.ShowQuestion("Istnieją dokumenty korekty czy chcesz przejść do pierwszego ekranu i je usunąć?", null) == MessageResult.Yes)
                {
                    ViewModel.ClearCorrectionDocuments();
                }
                else
                {
                    return;
                }
            }
            SwitchToFirstComponent();

            // This is reached only when the user did not cancel above, so the view model's plan
            // state is reset together with the screen switch.
            ViewModel.SetInitializedBillingPlan();

        }
        /// <summary>
        /// Layout for the criteria step: only Continue is offered, Backward is disabled, and Finish
        /// and Dimension are hidden.
        /// </summary>
        private void SwitchToFirstComponent()
        {
            ViewHelper.SetTitle(this, "Kryteria tworzenia rat");
            ViewContentPresenter.Content = ViewModel.InstallmentsCreationComponentViewModel;
            FinishButton.Visibility = Visibility.Collapsed;
            DimensionButton.Visibility = Visibility.Collapsed;
            BackwardButton.IsEnabled = false;
            ContinueButton.Visibility = Visibility.Visible;
        }
        

        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            // The plan is built from the entered criteria before the second step is shown, so the
            // unit plan component has data to display.
            ViewModel.InitializeBillingPlan();
            SwitchToSecondComponent();
        }
        
        private void SwitchToSecondComponent()
        {
            ViewHelper.SetTitle(this, "Nowy plan rozliczeń");
            ViewContentPresenter.Content = ViewModel.UnitBillingPlanComponentViewModel;
            // The plan component's own dimension display is turned off while it is shown inside
            // this wizard.
            ViewModel.UnitBillingPlanComponentViewModel.CanDisplayDimension = false;
            FinishButton.Visibility = Visibility.Visible;
            DimensionButton.Visibility = Visibility.Collapsed;
            BackwardButton.IsEnabled = true;
            ContinueButton.Visibility = Visibility.Collapsed;

        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CloseView();
        }

        private void DimensionButton_Click(object sender, RoutedEventArgs e)
        {
            // If either check fails, the handler returns without applying or closing, so the
            // wizard stays open.
            if(!dimensionHelper.VerfiyPermision() || !dimensionHelper.VerifyLicence())
            {
                return;
            }
            // Apply runs first so the plan exists in its applied form before its id is handed to
            // the dimensioning dialog.
            ViewModel.ApplyCommand.Execute();
            var billingPlanId = new List<BillingPlanId>() { ViewModel.billingPlan.BillingPlanId};
            dimensionHelper.ShowDimensioningDialog(billingPlanId, null);
            CloseView();
        }

        private void FinishButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ApplyCommand.Execute();
            CloseView();
        }

        /// <summary>
        /// Disposal follows closing, which nulls ViewModel, so no handler may touch the view model
        /// after this call.
        /// </summary>
        protected void CloseView()
        {
            ViewHelper.CloseView(this, true);
            Dispose();
        }

        /// <summary>
        /// The view model is disposed at most once, because it is nulled afterwards. A repeated
        /// call only clears the data context again.
        /// </summary>
        public void Dispose()
        {
            if (ViewModel != null)
            {
                ViewModel.Dispose();
                ViewModel = null;
            }

            DataContext = null;
        }
    }
}
