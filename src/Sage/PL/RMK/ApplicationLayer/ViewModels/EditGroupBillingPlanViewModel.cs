/*
 * Applies one split and one set of automatic accountings to many saved plans. The inherited
 * creation fields hold the new figures, the two flags choose which part to replace, and the
 * command runs only while at least one flag is on. For each selected plan that is neither
 * confirmed nor billed, the update loads it into targetBillingPlan, replaces its unbilled
 * installments and saves it, then closes the view. ShowWarningIfExists names the plans the update
 * will skip.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Sage.PL.Common.Interfaces;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.RMK.ApplicationLayer.Helpers;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// Group modification: the percentage split over accounts, and the automatic accountings,
    /// set on the unbilled installments of every selected plan.
    /// </summary>
    public class EditGroupBillingPlanViewModel : InstallmentsCreationComponentViewModel
    {
        /// <summary>
        /// Loads, changes and saves each plan in turn.
        /// </summary>
        public UnitBillingPlanComponentViewModel targetBillingPlan;

        private readonly IShowMessage showMessage;
        private bool changeAccounts;
        private bool changeAutomaticAccountings;

        public EditGroupBillingPlanViewModel(IShowMessage showMessage)
        {
            this.showMessage = showMessage;
            this.UpdateBillingPlansCommand = new DelegateCommand(this.UpdateBillingPlans, () => this.ChangeAccounts || this.ChangeAutomaticAccountings);
        }

        public IEnumerable<BillingPlanRecord> SelectedPlans { get; set; } = new List<BillingPlanRecord>();

        /// <summary>
        /// Set by the view: closes it.
        /// </summary>
        public DelegateCommand CloseView { get; set; }

        public bool ChangeAccounts
        {
            get => this.changeAccounts;
            set => this.SetProperty(ref this.changeAccounts, value);
        }

        public bool ChangeAutomaticAccountings
        {
            get => this.changeAutomaticAccountings;
            set => this.SetProperty(ref this.changeAutomaticAccountings, value);
        }

        public DelegateCommand UpdateBillingPlansCommand { get; }

        /// <summary>
        /// Warns of the selected plans that will not be changed: confirmed or fully billed ones.
        /// </summary>
        public void ShowWarningIfExists()
        {
            // Uses the same test as the update, so the list names exactly the plans it skips.
            var refused = this.SelectedPlans.Where(x => !CanBeChanged(x)).Select(x => x.DocumentName).ToList();
            if (refused.Count > 0)
            {
                this.showMessage.ShowMessage(
                    "Plany zatwierdzone lub w pełni rozliczone nie zostaną zmienione: " + string.Join(", ", refused),
                    "Zbiorcza modyfikacja planów", PossibleResults.Ok, MessageType.Warning, MessageResult.Ok);
            }
        }

        /// <summary>
        /// targetBillingPlan may be unset, hence the null check.
        /// </summary>
        public override void Dispose() => this.targetBillingPlan?.Dispose();

        /// <summary>
        /// A null flag counts as false, so a plan with no confirmed or billed state is changed.
        /// </summary>
        private static bool CanBeChanged(BillingPlanRecord plan) => plan.IsConfirmed != true && plan.IsBilled != true;

        private void UpdateBillingPlans()
        {
            var criteria = this.GetCriteria();
            // Value here holds each account's percentage, e.g. 60 and 40, not the amount figured
            // against this dialog's Amount.
            var percentages = this.BillingPlanInstallmentAccounts
                .Select(x => new BillingPlanInstallmentAccount { Account = x.Account?.Number, Value = x.Percentage }).ToList();
            foreach (var plan in this.SelectedPlans.Where(CanBeChanged))
            {
                // targetBillingPlan must be set before the command runs; it is reused, loading
                // each plan in turn.
                this.targetBillingPlan.SetBillingPlan(plan.GetBillingPlanId());
                // A part whose flag is off is passed as null.
                this.targetBillingPlan.ReplaceUnbilledInstallments(this.ChangeAccounts ? percentages : null,
                    this.ChangeAutomaticAccountings ? criteria.AutomaticAdditionalAccountings : null);
                this.targetBillingPlan.SaveBillingPlan();
            }

            this.CloseView?.Execute();
        }
    }
}
