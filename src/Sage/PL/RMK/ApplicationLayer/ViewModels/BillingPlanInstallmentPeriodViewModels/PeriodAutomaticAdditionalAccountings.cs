/*
 * Holds a month's accountings flagged IsAutomatic, as the row keyed "<month>/auto"; Period.Apply
 * writes them back with the flag set.
 */
using System.Collections.Generic;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels
{
    /// <summary>
    /// A month's automatic additional accountings.
    /// </summary>
    public class PeriodAutomaticAdditionalAccountings : PeriodAdditionalAccountings
    {
        /// <summary>
        /// Period passes only the accountings whose IsAutomatic is true.
        /// </summary>
        public PeriodAutomaticAdditionalAccountings(Period period, IEnumerable<AdditionalAccounting> accountings)
            : base(period, "auto", "Księgowania automatyczne", accountings)
        {
        }
    }
}
