using Sage.PL.Common.Wpf.ViewModel;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels
{
    /// <summary>
    /// A row of the plan's installments tree, nested by Key and ParentKey.
    /// </summary>
    public abstract class PeriodRow : ViewModelBase
    {
        public string Key { get; protected set; }

        public string ParentKey { get; protected set; }

        /// <summary>
        /// What the first column shows.
        /// </summary>
        public string Name { get; protected set; }
    }
}
