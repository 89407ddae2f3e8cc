/*
 * Bills one month for a set of plan rows: SetInitialData supplies the rows and the month, and each
 * month change re-evaluates BillCommand, which stays disabled while the month is null. Bill turns
 * each row into its plan id, passes the list and month to the billing service, then runs the
 * view's close action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.RMK.ApplicationLayer.Helpers;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// Billing of one month of the chosen plans.
    /// </summary>
    public class BillingCreationViewModel : ViewModelBase
    {
        private readonly IBillingPlanService billingPlanService;
        private DateTime? month;

        public BillingCreationViewModel(IBillingPlanService billingPlanService)
        {
            this.billingPlanService = billingPlanService;
            this.BillCommand = new DelegateCommand(this.Bill, () => this.Month != null);
        }

        /// <summary>
        /// Set by the view: ends the dialog as done.
        /// </summary>
        public Action CloseDialogAction { get; set; }

        public IList<BillingPlanRecord> SelectedPlans { get; private set; } = new List<BillingPlanRecord>();

        public DateTime? Month
        {
            get => this.month;
            set
            {
                this.SetProperty(ref this.month, value);
                // DelegateCommand does not watch Month, so the button's enabled state is refreshed
                // here.
                this.BillCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// "Rozlicz": bills the month's installments of the plans, then closes the dialog.
        /// </summary>
        public DelegateCommand BillCommand { get; }

        public void SetInitialData(IList<BillingPlanRecord> selectedPlans, DateTime? selectedMonth)
        {
            this.SelectedPlans = selectedPlans;
            // The setter is private and raises nothing, so the change is announced by hand.
            this.OnPropertyChanged(nameof(this.SelectedPlans));
            this.Month = selectedMonth;
        }

        private void Bill()
        {
            // Month.Value relies on the command's guard; called with a null month it throws
            // InvalidOperationException.
            this.billingPlanService.BillMonth(this.SelectedPlans.Select(x => x.GetBillingPlanId()).ToList(), this.Month.Value);
            this.CloseDialogAction?.Invoke();
        }
    }
}
