using Sage.PL.Common.Wpf.ViewModel;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// The edit or preview of one saved plan.
    /// </summary>
    public class EditUnitBillingPlanViewModel : ViewModelBase
    {
        private bool readOnly;

        public EditUnitBillingPlanViewModel(UnitBillingPlanComponentViewModel vm) => this.Vm = vm;

        public UnitBillingPlanComponentViewModel Vm { get; }

        /// <summary>
        /// The preview: nothing can be edited and OK saves nothing.
        /// </summary>
        public bool ReadOnly
        {
            get => this.readOnly;
            set
            {
                this.SetProperty(ref this.readOnly, value);
                this.Vm.IsEditable = !value;
            }
        }

        public void UpdateBillingPlan()
        {
            if (!this.ReadOnly)
            {
                this.Vm.SaveBillingPlan();
            }
        }

        public override void Dispose() => this.Vm.Dispose();
    }
}
