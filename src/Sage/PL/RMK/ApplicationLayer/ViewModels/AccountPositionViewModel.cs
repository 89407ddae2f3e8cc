using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// One account of the RMK accounts tree.
    /// </summary>
    public class AccountPositionViewModel : ViewModelBase
    {
        private readonly bool originalCanCreate;
        private bool canCreate;

        public AccountPositionViewModel(RmkAccount account)
        {
            this.Account = $"{account.Number} : {account.Name}";
            this.FullAccountName = account.Number;
            this.ParrentAccountName = account.ParentNumber;
            this.IsCreating = account.IsCreating;
            this.canCreate = this.originalCanCreate = account.CanCreate;
        }

        /// <summary>
        /// The account as shown: number and name.
        /// </summary>
        public string Account { get; }

        /// <summary>
        /// The account number, the key of the tree.
        /// </summary>
        public string FullAccountName { get; }

        /// <summary>
        /// The parent account's number.
        /// </summary>
        public string ParrentAccountName { get; }

        public bool CanCreate
        {
            get => this.canCreate;
            set => this.SetProperty(ref this.canCreate, value);
        }

        public bool IsCreating { get; }

        /// <summary>
        /// True when CanCreate differs from what the host holds.
        /// </summary>
        public bool IsChanged => this.canCreate != this.originalCanCreate;
    }
}
