using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels
{
    /// <summary>
    /// A month's automatic additional accountings, shown as a grid in the row.
    /// </summary>
    public class PeriodAutomaticAdditionalAccountings : PeriodRow
    {
        public PeriodAutomaticAdditionalAccountings(Period period, IEnumerable<AdditionalAccounting> accountings)
        {
            this.Key = $"{period.Key}/auto";
            this.ParentKey = period.Key;
            this.Name = "Księgowania automatyczne";
            this.Items = new ObservableCollection<AdditionalAccountingViewModel>(accountings.Select(Period.ToViewModel));
        }

        public ObservableCollection<AdditionalAccountingViewModel> Items { get; }
    }
}
