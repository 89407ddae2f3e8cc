namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// An account that takes a part of each installment: its value, and the percentage and weight
    /// that give it.
    /// </summary>
    public class BillingPlanInstallmentAccountViewModel : AdditionalAccountingViewModel
    {
        private decimal weight;

        public decimal Weight
        {
            get => this.weight;
            set => this.SetProperty(ref this.weight, value);
        }
    }
}
