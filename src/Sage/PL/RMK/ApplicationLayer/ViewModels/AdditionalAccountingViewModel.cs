using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.Interfaces.Models;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// An account with a value and the percentage that gives it: an additional accounting beside an
    /// installment (automatic ones take a percentage of it), or the base of an installment's account.
    /// </summary>
    public class AdditionalAccountingViewModel : ViewModelBase
    {
        private AccountIdentifier account = AccountIdentifier.Empty;
        private decimal percentage;
        private decimal value;

        public AccountIdentifier Account
        {
            get => this.account;
            set => this.SetProperty(ref this.account, value);
        }

        public decimal Percentage
        {
            get => this.percentage;
            set => this.SetProperty(ref this.percentage, value);
        }

        public decimal Value
        {
            get => this.value;
            set => this.SetProperty(ref this.value, value);
        }
    }
}
