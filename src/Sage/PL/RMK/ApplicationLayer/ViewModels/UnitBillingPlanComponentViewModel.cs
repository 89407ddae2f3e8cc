/*
 * Shows one billing plan as editable rows and writes the edits back into the plan. SetBillingPlan
 * stores the plan, keeps a text snapshot of its unbilled installments and builds the Periods rows
 * from the installments. Each action that changes the plan first calls ApplyChanges to copy row
 * edits into the plan, then changes the plan, then rebuilds every row with BuildRows.
 * SaveBillingPlan compares a fresh snapshot with the stored one to decide whether a completely
 * dimensioned plan drops to incomplete. The insert and correction commands are enabled by
 * IsEditable, while dimensioning depends on the service's permission and licence checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Prism.Events;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.RMK.ApplicationLayer.Events;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// One plan's months with their installments; the unbilled ones can be edited, a month
    /// inserted and a correction added.
    /// </summary>
    public class UnitBillingPlanComponentViewModel : ViewModelBase
    {
        private readonly IBillingPlanService billingPlanService;
        private readonly IRmkModuleNavigator moduleNavigator;
        private readonly IBillingPlanDimensioningUIService dimensioningService;
        private readonly IEventAggregator eventAggregator;
        private int recordId;
        /// <summary>
        /// Snapshot text of the unbilled installments, taken at load or at the last save;
        /// SaveBillingPlan compares a fresh snapshot with it to tell whether they changed.
        /// </summary>
        private string loadedUnbilledInstallments;
        private bool canDisplayDimension;
        private bool isEditable = true;

        public UnitBillingPlanComponentViewModel(IBillingPlanService billingPlanService, IRmkModuleNavigator moduleNavigator,
            IBillingPlanDimensioningUIService dimensioningService, IEventAggregator eventAggregator)
        {
            this.billingPlanService = billingPlanService;
            this.moduleNavigator = moduleNavigator;
            this.dimensioningService = dimensioningService;
            this.eventAggregator = eventAggregator;
            // Both predicates are re-read only when RaiseCanExecuteChanged is called, which the
            // IsEditable setter does.
            this.InsertPeriodCommand = new DelegateCommand(this.InsertPeriod, () => this.IsEditable);
            this.AddCorrectionCommand = new DelegateCommand(this.AddCorrection, () => this.IsEditable);
            // No can-execute predicate: the permission and licence checks run when the command
            // executes and never disable the button.
            this.DimensionCommand = new DelegateCommand(this.Dimension);
        }

        /// <summary>
        /// Raised when saving a dimensioned plan whose unbilled installments changed: their
        /// dimensions are gone.
        /// </summary>
        public event EventHandler IncompleteDimensioning;

        public BillingPlan BillingPlan { get; private set; }

        /// <summary>
        /// The months and, under each, its accounts and additional accountings.
        /// </summary>
        public ObservableCollection<PeriodRow> Periods { get; } = new ObservableCollection<PeriodRow>();

        public bool CanDisplayDimension
        {
            get => this.canDisplayDimension;
            set => this.SetProperty(ref this.canDisplayDimension, value);
        }

        public bool IsEditable
        {
            get => this.isEditable;
            set
            {
                this.SetProperty(ref this.isEditable, value);
                // Raised even when the value did not change, so both commands re-query IsEditable
                // after every assignment.
                this.InsertPeriodCommand.RaiseCanExecuteChanged();
                this.AddCorrectionCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand InsertPeriodCommand { get; }

        public DelegateCommand AddCorrectionCommand { get; }

        public DelegateCommand DimensionCommand { get; }

        /// <summary>
        /// Loads the plan through the service and then handles it exactly like a plan handed in
        /// directly.
        /// </summary>
        public void SetBillingPlan(BillingPlanId billingPlanId) => this.SetBillingPlan(this.billingPlanService.GetBillingPlan(billingPlanId));

        public void SetBillingPlan(BillingPlan billingPlan)
        {
            this.BillingPlan = billingPlan;
            // Taken before any editing, so this is the baseline for the change check in
            // SaveBillingPlan; rows of a previous plan are discarded by BuildRows without
            // ApplyChanges, so their unapplied edits are dropped.
            this.loadedUnbilledInstallments = this.DescribeUnbilledInstallments();
            this.BuildRows();
        }

        /// <summary>
        /// The plan's own record, handed on to the choice of a correction.
        /// </summary>
        public void SetRecordId(int recordId) => this.recordId = recordId;

        /// <summary>
        /// Writes the rows into the plan's unbilled installments.
        /// </summary>
        public void ApplyChanges()
        {
            // Only rows that are Period objects write back; the other rows in Periods are passed
            // over here.
            foreach (var period in this.Periods.OfType<Period>())
            {
                period.Apply();
            }
        }

        /// <summary>
        /// Saves the plan in the host. A dimensioned plan whose unbilled installments changed
        /// becomes incompletely dimensioned. The save is announced, so the lists are loaded again.
        /// </summary>
        public void SaveBillingPlan()
        {
            this.ApplyChanges();
            // Only a plan that was Complete can lose its dimensioning. Because the snapshots are
            // compared as text, changed values, changed months or a different account order all
            // count as a change, while edits that restore the loaded values do not.
            var isDimensioningLost = this.BillingPlan.DimensioningStatus == BillingPlanDimensioningStatus.Complete &&
                                     this.DescribeUnbilledInstallments() != this.loadedUnbilledInstallments;
            if (isDimensioningLost)
            {
                // Set before the save so the downgraded status is stored with the plan.
                this.BillingPlan.DimensioningStatus = BillingPlanDimensioningStatus.Incomplete;
            }

            this.billingPlanService.SaveBillingPlan(this.BillingPlan);
            // Refreshed after the save so the next save compares against what was just stored, not
            // against the loaded state.
            this.loadedUnbilledInstallments = this.DescribeUnbilledInstallments();
            this.eventAggregator.GetEvent<BillingPlanSavedEvent>().Publish(this.BillingPlan.BillingPlanId);
            if (isDimensioningLost)
            {
                // Raised last, after the save and its announcement, and only when this save
                // changed the status.
                this.IncompleteDimensioning?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Splits every unbilled installment by the accounts' percentages (Value), and sets its
        /// automatic accountings; either is left as it is when not given.
        /// </summary>
        public void ReplaceUnbilledInstallments(IList<BillingPlanInstallmentAccount> percentages, IList<AdditionalAccounting> automaticAccountings)
        {
            this.ApplyChanges();
            foreach (var installment in this.BillingPlan.Installments.Where(x => !x.IsBilled))
            {
                // Captured before Accounts is replaced, so the automatic accountings below are
                // computed from the installment's value as it stood.
                var value = installment.Value;
                if (percentages != null)
                {
                    installment.Accounts = BillingPlanInstallment.Split(value, percentages, 100);
                }

                if (automaticAccountings != null)
                {
                    // Manual accountings are kept and every automatic one is replaced. For
                    // example, a value of 1234.56 and a 10% automatic accounting give 123.456,
                    // which is rounded to 123.46.
                    installment.AdditionalAccountings = installment.AdditionalAccountings.Where(x => !x.IsAutomatic)
                        .Concat(automaticAccountings.Select(x => new AdditionalAccounting
                        {
                            Account = x.Account,
                            Percentage = x.Percentage,
                            Value = Math.Round(value * x.Percentage / 100, 2),
                            IsAutomatic = true
                        })).ToList();
                }
            }

            this.BuildRows();
        }

        private void InsertPeriod()
        {
            this.ApplyChanges();
            var months = this.BillingPlan.Installments.Select(x => x.Month).ToList();
            var (period, source) = this.moduleNavigator.ShowInsertPeriodDialog(months);
            // Nothing is added when the dialog is cancelled (null) or when the chosen month
            // already has an installment, so months stay unique.
            if (period == null || months.Contains(period.Value))
            {
                return;
            }

            // The new month takes the accounts of the chosen month, else of the last one, at zero.
            var template = this.BillingPlan.Installments.FirstOrDefault(x => x.Month == source) ?? this.BillingPlan.Installments.LastOrDefault();
            this.BillingPlan.Installments.Add(new BillingPlanInstallment
            {
                Month = period.Value,
                Accounts = template?.Accounts.Select(x => new BillingPlanInstallmentAccount { Account = x.Account }).ToList() ??
                           new List<BillingPlanInstallmentAccount>()
            });
            // Keeps installments in month order, so the rebuilt rows show the new month in its
            // place.
            this.BillingPlan.Installments.Sort((x, y) => x.Month.CompareTo(y.Month));
            this.BuildRows();
        }

        private void AddCorrection()
        {
            this.ApplyChanges();
            // Hands the view the record ids of the plan's correction documents, the plan's own
            // record and the plan itself.
            var correction = this.moduleNavigator.ShowPlanCorrectionView(
                this.BillingPlan.CorrectionDocuments.Select(x => x.RecordId), this.recordId, this.BillingPlan);
            if (correction == null)
            {
                return;
            }

            this.BillingPlan.AddCorrection(correction);
            this.BuildRows();
        }

        private void Dimension()
        {
            // && short-circuits: the licence is checked only when the permission check passes, and
            // nothing is shown when either check fails.
            if (this.dimensioningService.VerfiyPermision() && this.dimensioningService.VerifyLicence())
            {
                this.dimensioningService.ShowDimensioningDialog(new List<BillingPlanId> { this.BillingPlan.BillingPlanId });
            }
        }

        private void BuildRows()
        {
            // Rows are recreated from scratch, so edits left in the old rows are lost unless
            // ApplyChanges ran first, as it does in each command and in
            // ReplaceUnbilledInstallments.
            this.Periods.Clear();
            foreach (var row in this.BillingPlan.Installments.SelectMany(x => new Period(x).Rows))
            {
                this.Periods.Add(row);
            }
        }

        /// <summary>
        /// Each unbilled installment is written as its month in yyyy-MM form followed by its
        /// Account=Value pairs joined by commas, and the installments are joined by semicolons.
        /// Values are formatted with the current culture, and the order of installments and
        /// accounts affects the result.
        /// </summary>
        private string DescribeUnbilledInstallments() => string.Join(";", this.BillingPlan.Installments.Where(x => !x.IsBilled)
            .Select(x => $"{x.Month:yyyy-MM}:{string.Join(",", x.Accounts.Select(a => $"{a.Account}={a.Value}"))}"));
    }
}
