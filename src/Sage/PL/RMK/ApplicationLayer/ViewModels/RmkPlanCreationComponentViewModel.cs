/*
 * Builds one flat list for the tree: a row for each account whose CanCreate is set, then the
 * host's records that have no plan and whose parent account is one of those accounts. Reload runs
 * synchronously and replaces the whole collection. It runs on demand and again on each
 * BillingPlanSavedEvent, whose subscription Dispose removes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Events;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.RMK.ApplicationLayer.Events;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// The creation component: the records without a plan on the accounts that allow plans, under
    /// their account rows.
    /// </summary>
    public class RmkPlanCreationComponentViewModel : ViewModelBase
    {
        private readonly IChartOfAccountsService chartOfAccountsService;
        private readonly IBillingPlanService billingPlanService;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Kept so Dispose can unsubscribe; the component view models are not disposed here.
        /// </summary>
        private readonly SubscriptionToken billingPlanSavedToken;
        private ObservableCollection<DocumentRecord> accounts = new ObservableCollection<DocumentRecord>();
        private DocumentRecord selectedItem;
        private bool isLoading;

        public RmkPlanCreationComponentViewModel(IChartOfAccountsService chartOfAccountsService,
            IBillingPlanService billingPlanService, IEventAggregator eventAggregator)
        {
            this.chartOfAccountsService = chartOfAccountsService;
            this.billingPlanService = billingPlanService;
            this.eventAggregator = eventAggregator;
            // The event's payload is ignored; any saved plan reloads the whole list.
            this.billingPlanSavedToken = eventAggregator.GetEvent<BillingPlanSavedEvent>().Subscribe(_ => this.Reload());
        }

        /// <summary>
        /// Account rows (Id 0, keyed by account number) and the record rows under them.
        /// </summary>
        public ObservableCollection<DocumentRecord> Accounts
        {
            get => this.accounts;
            private set => this.SetProperty(ref this.accounts, value);
        }

        public DocumentRecord SelectedItem
        {
            get => this.selectedItem;
            set => this.SetProperty(ref this.selectedItem, value);
        }

        public bool IsLoading
        {
            get => this.isLoading;
            private set => this.SetProperty(ref this.isLoading, value);
        }

        /// <summary>
        /// True while the view expands nodes.
        /// </summary>
        public bool IsExpanding { get; set; }

        /// <summary>
        /// Loads the rows again from the host.
        /// </summary>
        public void Reload()
        {
            this.IsLoading = true;

            // ToList lets the service's accounts be enumerated once, while both the number set and
            // the account rows are built from them.
            var accountsWithPlans = this.chartOfAccountsService.GetAccounts().Where(x => x.CanCreate).ToList();
            // The set lets parent lookups below take constant time; repeated account numbers
            // collapse into one entry.
            var numbers = new HashSet<string>(accountsWithPlans.Select(x => x.Number));
            var accountRows = accountsWithPlans.Select(x => new DocumentRecord
            {
                AccountFullNumber = x.Number,
                ParentAccountNumber = numbers.Contains(x.ParentNumber) ? x.ParentNumber : null
            });
            // Records under accounts that do not allow plans are dropped, so every record row has
            // an account row above it.
            var records = this.billingPlanService.GetRecordsWithoutBillingPlan().Where(x => numbers.Contains(x.ParentAccountNumber));
            // Account rows come first, then records; the new collection replaces the old one in a
            // single property change.
            this.Accounts = new ObservableCollection<DocumentRecord>(accountRows.Concat(records));

            this.IsLoading = false;
        }

        /// <summary>
        /// Only the event subscription is released here.
        /// </summary>
        public override void Dispose() =>
            this.eventAggregator.GetEvent<BillingPlanSavedEvent>().Unsubscribe(this.billingPlanSavedToken);
    }
}
