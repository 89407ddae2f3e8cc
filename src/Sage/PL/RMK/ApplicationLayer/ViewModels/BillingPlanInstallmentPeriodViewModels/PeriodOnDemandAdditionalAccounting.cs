using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels
{
    /// <summary>
    /// A month's additional accountings added by the user, shown as a grid in the row.
    /// </summary>
    public class PeriodOnDemandAdditionalAccounting : PeriodRow
    {
        public PeriodOnDemandAdditionalAccounting(Period period, IEnumerable<AdditionalAccounting> accountings)
        {
            this.Key = $"{period.Key}/demand";
            this.ParentKey = period.Key;
            this.Name = "Księgowania na żądanie";
            this.Items = new ObservableCollection<AdditionalAccountingViewModel>(accountings.Select(Period.ToViewModel));
        }

        public ObservableCollection<AdditionalAccountingViewModel> Items { get; }
    }
}
