/*
 * Holds the setup of a new plan's installments: start month, count, rounding, the accounts sharing
 * each installment and the automatic accountings priced as percentages. InitWithStartData seeds it
 * from a creation document. Any change to the split mode, to either list or to a row's property
 * runs Recalculate. Recalculate derives each account's other two figures from the one the mode
 * picks, gives rounding cents to the last account on a full split and prices the automatic
 * accountings. A flag stops its own row updates from restarting it, and the view's summary actions
 * run after each pass.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// Step 1 of a new plan: start month, number of installments, rounding, and the split of the
    /// installments over accounts by percentage, weight or amount.
    /// </summary>
    public class InstallmentsCreationComponentViewModel : ViewModelBase
    {
        private BillingPlanCreationDocument creationDocument;
        private int startYear;
        private int startMonth;
        private int numberOfInstallments;
        private InstallmentAccountType installmentAccountType;
        private BillingPlanRounding rounding = BillingPlanRounding.MaxIndex;
        private bool isRecalculating;

        public InstallmentsCreationComponentViewModel()
        {
            // Hooked in the constructor so rows added later, InitWithStartData's included, are
            // watched.
            this.BillingPlanInstallmentAccounts.CollectionChanged += this.OnRowsChanged;
            this.AutomaticAdditionalAccountings.CollectionChanged += this.OnRowsChanged;
        }

        /// <summary>
        /// Set by the view: refreshes the accounts' totals.
        /// </summary>
        public Action UpdateTotalSummary { get; set; }

        /// <summary>
        /// Set by the view: refreshes the automatic accountings' totals.
        /// </summary>
        public Action UpdateAutomaticAccountSummary { get; set; }

        /// <summary>
        /// The amount the plan spreads.
        /// </summary>
        public decimal Amount => this.creationDocument?.Amount.Value ?? 0m;

        public int StartYear
        {
            get => this.startYear;
            set => this.SetProperty(ref this.startYear, value);
        }

        public int StartMonth
        {
            get => this.startMonth;
            set => this.SetProperty(ref this.startMonth, value);
        }

        public int NumberOfInstallments
        {
            get => this.numberOfInstallments;
            set => this.SetProperty(ref this.numberOfInstallments, value);
        }

        public InstallmentAccountType InstallmentAccountType
        {
            get => this.installmentAccountType;
            set
            {
                // Only a real change of mode recalculates.
                if (this.SetProperty(ref this.installmentAccountType, value))
                {
                    this.Recalculate();
                }
            }
        }

        public BillingPlanRounding Rounding
        {
            get => this.rounding;
            set => this.SetProperty(ref this.rounding, value);
        }

        public ObservableCollection<BillingPlanInstallmentAccountViewModel> BillingPlanInstallmentAccounts { get; } =
            new ObservableCollection<BillingPlanInstallmentAccountViewModel>();

        /// <summary>
        /// Accountings added beside every installment, each a percentage of it.
        /// </summary>
        public ObservableCollection<AdditionalAccountingViewModel> AutomaticAdditionalAccountings { get; } =
            new ObservableCollection<AdditionalAccountingViewModel>();

        /// <summary>
        /// Starts from the document: the start month, the number of installments and as many
        /// accounts, which share the amount equally.
        /// </summary>
        public void InitWithStartData(BillingPlanCreationDocument document, DateTime startDate, int installments, int accounts)
        {
            this.creationDocument = document;
            // Amount is computed from the document and has no setter, so its change is raised
            // here.
            this.OnPropertyChanged(nameof(this.Amount));
            // Only the year and month of the start date are kept.
            this.StartYear = startDate.Year;
            this.StartMonth = startDate.Month;
            this.NumberOfInstallments = installments;
            this.AutomaticAdditionalAccountings.Clear();
            this.BillingPlanInstallmentAccounts.Clear();
            // With zero accounts the loop adds nothing, so no division by zero occurs.
            for (int i = 0; i < accounts; i++)
            {
                // Amount 1000 over 3 accounts seeds 33.33 percent and 333.33 each; each Add also
                // runs Recalculate, which may rewrite these by the current mode.
                this.BillingPlanInstallmentAccounts.Add(new BillingPlanInstallmentAccountViewModel
                {
                    Percentage = Math.Round(100m / accounts, 2),
                    Weight = 1,
                    Value = Math.Round(this.Amount / accounts, 2)
                });
            }
        }

        /// <summary>
        /// The amount less the accounts' values.
        /// </summary>
        public decimal GetRemainingValue() => this.Amount - this.BillingPlanInstallmentAccounts.Sum(x => x.Value);

        /// <summary>
        /// Accounts carry their values; automatic accountings carry only their percentage, not the
        /// value computed for them.
        /// </summary>
        public BillingPlanCreationCriteria GetCriteria() => new BillingPlanCreationCriteria
        {
            StartYear = this.StartYear,
            StartMonth = this.StartMonth,
            NumberOfInstallments = this.NumberOfInstallments,
            Rounding = this.Rounding,
            Accounts = this.BillingPlanInstallmentAccounts
                .Select(x => new BillingPlanInstallmentAccount { Account = x.Account?.Number, Value = x.Value }).ToList(),
            AutomaticAdditionalAccountings = this.AutomaticAdditionalAccountings
                .Select(x => new AdditionalAccounting { Account = x.Account?.Number, Percentage = x.Percentage, IsAutomatic = true }).ToList()
        };

        private void OnRowsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Clear raises a Reset with no NewItems, which falls back to an empty sequence.
            foreach (var row in e.NewItems?.OfType<INotifyPropertyChanged>() ?? Enumerable.Empty<INotifyPropertyChanged>())
            {
                row.PropertyChanged += (_, __) => this.Recalculate();
            }

            this.Recalculate();
        }

        /// <summary>
        /// Derives the two figures not chosen from the chosen one. A full split (all weights, or
        /// 100 percent) gives its last account the cents that rounding leaves.
        /// </summary>
        private void Recalculate()
        {
            // Recalculate writes row properties whose change events call it again; this returns at
            // once instead of recursing.
            if (this.isRecalculating)
            {
                return;
            }

            this.isRecalculating = true;
            var accounts = this.BillingPlanInstallmentAccounts;
            // Taken once before the loop; only the weight branch and the full-split test use it.
            var totalWeight = accounts.Sum(x => x.Weight);
            foreach (var account in accounts)
            {
                switch (this.InstallmentAccountType)
                {
                    case InstallmentAccountType.Percentage:
                        // Math.Round rounds halves to even. Amount 1000 at 33.33 percent gives
                        // 333.30, and the weight mirrors the percentage.
                        account.Value = Math.Round(this.Amount * account.Percentage / 100, 2);
                        account.Weight = account.Percentage;
                        break;
                    case InstallmentAccountType.Weight:
                        // Weights 1, 1, 1 of 1000 give 333.33 and 33.33 percent each; a zero total
                        // gives zeros.
                        account.Value = totalWeight == 0 ? 0 : Math.Round(this.Amount * account.Weight / totalWeight, 2);
                        account.Percentage = totalWeight == 0 ? 0 : Math.Round(100 * account.Weight / totalWeight, 2);
                        break;
                    default:
                        // The value is chosen: 250 of 1000 gives 25 percent and weight 250; an
                        // amount of 0 gives 0 percent.
                        account.Percentage = this.Amount == 0 ? 0 : Math.Round(100 * account.Value / this.Amount, 2);
                        account.Weight = account.Value;
                        break;
                }
            }

            // Weight mode is full when the weights sum to nonzero, percentage mode only when the
            // percentages add to exactly 100, and amount mode never is. An empty list is never
            // full, so Last below always finds a row.
            var isFullSplit = this.InstallmentAccountType == InstallmentAccountType.Weight
                ? totalWeight != 0
                : this.InstallmentAccountType == InstallmentAccountType.Percentage && accounts.Sum(x => x.Percentage) == 100;
            if (isFullSplit)
            {
                // Weights 1, 1, 1 of 1000 leave 0.01, so the last account gets 333.34.
                accounts.Last().Value += this.GetRemainingValue();
            }

            foreach (var accounting in this.AutomaticAdditionalAccountings)
            {
                // Each is a percentage of the whole amount: 23 percent of 1000 gives 230.00.
                accounting.Value = Math.Round(this.Amount * accounting.Percentage / 100, 2);
            }

            // Cleared before the summaries run, so later edits recalculate again.
            this.isRecalculating = false;
            this.UpdateTotalSummary?.Invoke();
            this.UpdateAutomaticAccountSummary?.Invoke();
        }
    }
}
