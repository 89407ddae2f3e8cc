/*
 * Child row of a month holding one account's share of its installment; the key nests it under the
 * month, and edits to its value make the parent Period announce its summed Value.
 */
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.Interfaces.Models;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels
{
    /// <summary>
    /// The part of a month's installment on one account.
    /// </summary>
    public class BillingPlanInstallmentPeriod : PeriodRow
    {
        private readonly Period period;
        private AccountIdentifier account;
        private decimal value;

        public BillingPlanInstallmentPeriod(Period period, int index, BillingPlanInstallmentAccount installmentAccount)
        {
            this.period = period;
            // For the second account of January 2026 this gives "2026-01/1".
            this.Key = $"{period.Key}/{index}";
            this.ParentKey = period.Key;
            this.account = new AccountIdentifier(installmentAccount.Account);
            this.value = installmentAccount.Value;
        }

        public AccountIdentifier Account
        {
            get => this.account;
            set => this.SetProperty(ref this.account, value);
        }

        public decimal Value
        {
            get => this.value;
            set
            {
                // SetProperty returns true only on a real change, so an unchanged value raises
                // nothing for the parent.
                if (this.SetProperty(ref this.value, value))
                {
                    this.period.OnPropertyChanged(nameof(Period.Value));
                }
            }
        }

        /// <summary>
        /// The billed state comes from the month.
        /// </summary>
        public bool IsBilled => this.period.IsBilled;
    }
}
