using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.Interfaces.Services;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// The accounts dialog: the host's chart of accounts with the flag that allows plans on each
    /// account.
    /// </summary>
    public class AccountsViewModel : ViewModelBase
    {
        private readonly IChartOfAccountsService chartOfAccountsService;

        public AccountsViewModel(IChartOfAccountsService chartOfAccountsService)
        {
            this.chartOfAccountsService = chartOfAccountsService;
            this.Accounts = new ObservableCollection<AccountPositionViewModel>(
                chartOfAccountsService.GetAccounts().Select(x => new AccountPositionViewModel(x)));
            this.CommitDataCommand = new DelegateCommand(this.CommitData);
        }

        public ObservableCollection<AccountPositionViewModel> Accounts { get; }

        /// <summary>
        /// Saves the changed CanCreate flags in the host.
        /// </summary>
        public DelegateCommand CommitDataCommand { get; }

        private void CommitData()
        {
            foreach (var account in this.Accounts.Where(x => x.IsChanged))
            {
                this.chartOfAccountsService.SetCanCreate(account.FullAccountName, account.CanCreate);
            }
        }
    }
}
