/*
 * Wraps one installment as a month row of the tree and builds its children: one row per account,
 * then the automatic and the on-demand accountings. Rows flattens them in that order for the grid.
 * Edits stay in the row view models until Apply writes them back into the installment, which it
 * skips for a billed month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels
{
    /// <summary>
    /// A month of the plan: its installment split over accounts, and its additional accountings.
    /// </summary>
    public class Period : PeriodRow
    {
        private readonly BillingPlanInstallment installment;

        public Period(BillingPlanInstallment installment)
        {
            this.installment = installment;
            // January 2026 gives the key "2026-01", which the children use as ParentKey, and the
            // name "01.2026".
            this.Key = installment.Month.ToString("yyyy-MM");
            this.Name = installment.Month.ToString("MM.yyyy");
            // The position index keeps child keys distinct when two rows share an account.
            this.Installments = installment.Accounts.Select((x, i) => new BillingPlanInstallmentPeriod(this, i, x)).ToList();
            this.AutomaticAccountings = new PeriodAutomaticAdditionalAccountings(this, installment.AdditionalAccountings.Where(x => x.IsAutomatic));
            this.OnDemandAccounting = new PeriodOnDemandAdditionalAccounting(this, installment.AdditionalAccountings.Where(x => !x.IsAutomatic));
        }

        public DateTime Month => this.installment.Month;

        public bool IsBilled => this.installment.IsBilled;

        /// <summary>
        /// Computed on each read; child rows raise the change when their value moves.
        /// </summary>
        public decimal Value => this.Installments.Sum(x => x.Value);

        public List<BillingPlanInstallmentPeriod> Installments { get; }

        public PeriodAutomaticAdditionalAccountings AutomaticAccountings { get; }

        public PeriodOnDemandAdditionalAccounting OnDemandAccounting { get; }

        /// <summary>
        /// This row and the rows under it.
        /// </summary>
        public IEnumerable<PeriodRow> Rows =>
            new PeriodRow[] { this }.Concat(this.Installments).Concat(new PeriodRow[] { this.AutomaticAccountings, this.OnDemandAccounting });

        /// <summary>
        /// Writes the rows into the installment; a billed installment stays as it is.
        /// </summary>
        public void Apply()
        {
            if (this.IsBilled)
            {
                return;
            }

            // The lists are replaced whole; a row without an account writes a null number.
            this.installment.Accounts = this.Installments
                .Select(x => new BillingPlanInstallmentAccount { Account = x.Account?.Number, Value = x.Value }).ToList();
            // Automatic items come first, then on-demand ones, with IsAutomatic restored from the
            // list each item sat in.
            this.installment.AdditionalAccountings = this.AutomaticAccountings.Items.Select(x => ToAccounting(x, true))
                .Concat(this.OnDemandAccounting.Items.Select(x => ToAccounting(x, false))).ToList();
        }

        private static AdditionalAccounting ToAccounting(AdditionalAccountingViewModel accounting, bool isAutomatic) => new AdditionalAccounting
        {
            Account = accounting.Account?.Number,
            Percentage = accounting.Percentage,
            Value = accounting.Value,
            IsAutomatic = isAutomatic
        };
    }
}
