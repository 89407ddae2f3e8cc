/*
 * Holds a month's accountings not flagged IsAutomatic, as the row keyed "<month>/demand";
 * Period.Apply writes them back after the automatic ones.
 */
using System.Collections.Generic;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels
{
    /// <summary>
    /// A month's additional accountings added by the user.
    /// </summary>
    public class PeriodOnDemandAdditionalAccounting : PeriodAdditionalAccountings
    {
        /// <summary>
        /// Period passes only the accountings whose IsAutomatic is false.
        /// </summary>
        public PeriodOnDemandAdditionalAccounting(Period period, IEnumerable<AdditionalAccounting> accountings)
            : base(period, "demand", "Księgowania na żądanie", accountings)
        {
        }
    }
}
