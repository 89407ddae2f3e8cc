using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.Interfaces.Models;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// An account that takes a part of each installment: its value, and the percentage and weight
    /// that give it.
    /// </summary>
    public class BillingPlanInstallmentAccountViewModel : ViewModelBase
    {
        private AccountIdentifier account = AccountIdentifier.Empty;
        private decimal value;
        private decimal percentage;
        private decimal weight;

        public AccountIdentifier Account
        {
            get => this.account;
            set => this.SetProperty(ref this.account, value);
        }

        public decimal Value
        {
            get => this.value;
            set => this.SetProperty(ref this.value, value);
        }

        public decimal Percentage
        {
            get => this.percentage;
            set => this.SetProperty(ref this.percentage, value);
        }

        public decimal Weight
        {
            get => this.weight;
            set => this.SetProperty(ref this.weight, value);
        }
    }
}
