/*
 * Exercises billing, editing a single plan, and changing many plans at once. Each test starts from
 * one saved plan of 1200 over 12 months, so every installment is 100. Further plans, billed months
 * and confirmations are set through host.Data before the view model under test is resolved.
 * Preview rows with a null AccountNumber are plan rows, and they are what billing and group
 * modification take as their selection. Saves are checked by reading host.Data and by collecting
 * BillingPlanSavedEvent through SavedPlans, which must subscribe before the action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Events;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.BillingPlanCorrectionDocument;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.Utils;
using Sage.PL.FK.Api.Interfaces.Models;
using Sage.PL.RMK.ApplicationLayer.Events;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels;
using Xunit;

namespace Sage.PL.RMK.Tests
{
    /// <summary>
    /// Jobs 10, 11 and 12: billing, editing one plan, and group modification.
    /// </summary>
    public class EditAndBillTests
    {
        /// <summary>
        /// First-of-month values, since installments are compared by month and period rows are
        /// keyed by month.
        /// </summary>
        private static readonly DateTime January = new DateTime(2026, 1, 1);
        private static readonly DateTime February = new DateTime(2026, 2, 1);
        private readonly TestHost host = new TestHost();
        private readonly BillingPlan plan;

        public EditAndBillTests()
        {
            // Runs once per test, since xUnit creates a fresh instance each time. Record 1 of 1200
            // over the default 12 months gives twelve installments of 100.
            this.plan = this.host.SavePlan(this.host.AddRecord(1200m, 1));
        }

        [Fact]
        public async Task Bill_BillsJustThatMonthOfEachPlan_AndClosesTheDialog()
        {
            // A second plan of 600 over 3 months, and both plans are then confirmed before billing
            // runs.
            var second = this.host.SavePlan(this.host.AddRecord(600m, 2), 3);
            this.host.Data.SetConfirmed(new[] { this.plan.BillingPlanId, second.BillingPlanId }, true);
            var preview = this.host.Resolve<RmkPlanPreviewComponentViewModel>();
            await preview.ReloadAsync();
            var billing = this.host.Resolve<BillingCreationViewModel>();
            var closed = false;
            billing.CloseDialogAction = () => closed = true;

            // Only plan rows are passed, with February as the month. Each plan should end with
            // exactly one billed installment, February's, carrying a document id and its year.
            billing.SetInitialData(preview.PlanDetails.Where(x => x.AccountNumber == null).ToList(), February);
            billing.BillCommand.Execute();

            Assert.True(closed);
            foreach (var id in new[] { this.plan.BillingPlanId, second.BillingPlanId })
            {
                var installments = this.host.Data.GetBillingPlan(id).Installments;
                var billed = Assert.Single(installments, x => x.IsBilled);
                Assert.Equal(February, billed.Month);
                Assert.NotNull(billed.BillingDocumentId);
                Assert.Equal(2026, billed.BillingDocumentYearId);
            }
        }

        [Fact]
        public void UpdateBillingPlan_SavesTheEdit_AndBilledInstallmentsStay()
        {
            // January is billed first, so its row is locked. The 999 typed into it must not reach
            // the saved plan, which keeps 100, while February's 150 is saved.
            this.host.Data.BillMonth(new[] { this.plan.BillingPlanId }, January);
            var edit = this.Edit();

            this.Row(edit, January).Value = 999m;
            this.Row(edit, February).Value = 150m;
            // Subscribing before the save counts only this save, and exactly one event naming the
            // plan is expected.
            var announced = this.SavedPlans();
            edit.UpdateBillingPlan();

            Assert.Equal(this.plan.BillingPlanId, Assert.Single(announced));
            var saved = this.host.Data.GetBillingPlan(this.plan.BillingPlanId);
            Assert.Equal(100m, saved.Installments[0].Value);
            Assert.Equal(150m, saved.Installments[1].Value);
        }

        [Fact]
        public void UpdateBillingPlan_ReadOnly_SavesNothing()
        {
            var edit = this.Edit();
            // In read-only mode the edit is dropped on save, February stays at 100, and inserting
            // a period is disabled.
            edit.ReadOnly = true;

            this.Row(edit, February).Value = 150m;
            edit.UpdateBillingPlan();

            Assert.Equal(100m, this.host.Data.GetBillingPlan(this.plan.BillingPlanId).Installments[1].Value);
            Assert.False(edit.Vm.InsertPeriodCommand.CanExecute());
        }

        [Fact]
        public void UpdateBillingPlan_OfADimensionedPlan_RaisesTheIncompleteDimensioningNotice()
        {
            var dimensioned = this.host.Data.GetBillingPlan(this.plan.BillingPlanId);
            // Marks the stored plan as fully dimensioned before the edit view loads it.
            dimensioned.DimensioningStatus = BillingPlanDimensioningStatus.Complete;
            this.host.Data.SaveBillingPlan(dimensioned);
            var edit = this.Edit();
            var notices = 0;
            edit.Vm.IncompleteDimensioning += (_, __) => notices++;

            // A save with no change leaves dimensioning alone and raises no notice.
            edit.UpdateBillingPlan();
            Assert.Equal(0, notices);

            // Moving February to another account invalidates the dimensioning, so one notice is
            // raised and the stored status drops to Incomplete.
            this.Row(edit, February).Account = new AccountIdentifier("403");
            edit.UpdateBillingPlan();

            Assert.Equal(1, notices);
            Assert.Equal(BillingPlanDimensioningStatus.Incomplete, this.host.Data.GetBillingPlan(this.plan.BillingPlanId).DimensioningStatus);
        }

        [Fact]
        public void InsertPeriod_AddsTheChosenMonth_WithTheSourceMonthsAccounts()
        {
            var navigator = Fake<IRmkModuleNavigator>.Create();
            var months = new List<DateTime>();
            // The dialog answer receives the offered months as its first argument and returns the
            // new month and the month to copy accounts from. Here February is the source, so the
            // inserted installment, last in the list, carries February's account 402.
            navigator.Answers[nameof(IRmkModuleNavigator.ShowInsertPeriodDialog)] = args =>
            {
                months = (List<DateTime>)args[0];
                return ((DateTime?)new DateTime(2027, 1, 1), (DateTime?)February);
            };
            var edit = this.Edit(navigator);

            edit.Vm.InsertPeriodCommand.Execute();
            edit.UpdateBillingPlan();

            // The twelve months of the plan are what the dialog was offered.
            Assert.Equal(12, months.Count);
            var inserted = this.host.Data.GetBillingPlan(this.plan.BillingPlanId).Installments.Last();
            Assert.Equal(new DateTime(2027, 1, 1), inserted.Month);
            Assert.Equal("402", Assert.Single(inserted.Accounts).Account);
        }

        [Fact]
        public void AddCorrection_TheRecordsValueReachesThePlanFromItsMonth()
        {
            // A correction record of 50 on the debit side, dated in November, on account 640.
            var correctionRecord = this.host.Data.AddRecord(2026, 7, 1, "KOR 7/26", new DateTime(2026, 11, 5), "640", DocumentSideEnum.Debit, 50m);
            var choice = this.host.Resolve<PlanCorrectionViewModel>();
            var navigator = Fake<IRmkModuleNavigator>.Create();
            // The dialog answer drives the real correction view model with the arguments the edit
            // view passes, picks the only entry, and returns it as a snapshot.
            navigator.Answers[nameof(IRmkModuleNavigator.ShowPlanCorrectionView)] = args =>
            {
                choice.InitializeViewModel((BillingPlan)args[2], (IEnumerable<int>)args[0], (int)args[1]);
                choice.SelectedEntry = Assert.Single(choice.Entries);
                return new BillingPlanCorrectionDocumentSnapshot
                {
                    RecordId = choice.SelectedEntry.Id,
                    DocumentSide = choice.SelectedEntry.Side,
                    Month = choice.SelectedEntry.DocumentDate,
                    Value = choice.SelectedEntry.Amount.Value
                };
            };
            var edit = this.Edit(navigator);

            edit.Vm.AddCorrectionCommand.Execute();
            edit.UpdateBillingPlan();

            var saved = this.host.Data.GetBillingPlan(this.plan.BillingPlanId);
            // The 50 is spread from the record's month to the plan's end. November and December
            // each rise from 100 to 100 + 50 / 2 = 125, so the total becomes 1200 + 50 = 1250.
            Assert.Equal(new[] { 125m, 125m }, saved.Installments.Skip(10).Select(x => x.Value));
            Assert.Equal(1250m, saved.Installments.Sum(x => x.Value));
            Assert.Equal(correctionRecord.Id, Assert.Single(saved.CorrectionDocuments).RecordId);
            // Once attached to the plan, the correction record no longer counts as a record
            // without a plan.
            Assert.DoesNotContain(this.host.Data.GetRecordsWithoutBillingPlan(), x => x.Id == correctionRecord.Id);
        }

        [Fact]
        public async Task GroupModification_SplitsTheUnbilledInstallmentsOfEveryPlan()
        {
            // A second plan of 600 over 6 months, so its installments are also 100. January of
            // both plans is billed, and that month must keep its single 402 account.
            var second = this.host.SavePlan(this.host.AddRecord(600m, 2), 6);
            this.host.Data.BillMonth(new[] { this.plan.BillingPlanId, second.BillingPlanId }, January);
            var preview = this.host.Resolve<RmkPlanPreviewComponentViewModel>();
            await preview.ReloadAsync();
            var group = this.host.Resolve<EditGroupBillingPlanViewModel>();
            // Starts the group view from a creation document of 100 on account 401. The first
            // account row is then removed and replaced by 402 at 60 % and 403 at 40 %.
            group.InitWithStartData(BillingPlanCreationDocument.New(0, 0, 0, new Money(100, Currency.Base), new DocumentSide(DocumentSideEnum.Debit),
                new DocumentAccount("401"), DateTime.Now, "Grupowa modyfikacja", true), DateTime.Today, 1, 1);
            group.BillingPlanInstallmentAccounts.RemoveAt(0);
            group.BillingPlanInstallmentAccounts.Add(new BillingPlanInstallmentAccountViewModel { Account = new AccountIdentifier("402"), Percentage = 60 });
            group.BillingPlanInstallmentAccounts.Add(new BillingPlanInstallmentAccountViewModel { Account = new AccountIdentifier("403"), Percentage = 40 });
            group.SelectedPlans = preview.PlanDetails.Where(x => x.AccountNumber == null).ToList();
            group.targetBillingPlan = this.host.Resolve<UnitBillingPlanComponentViewModel>();
            var closed = false;
            group.CloseView = new DelegateCommand(() => closed = true);
            // The update stays disabled until ChangeAccounts is set.
            Assert.False(group.UpdateBillingPlansCommand.CanExecute());
            group.ChangeAccounts = true;
            var announced = this.SavedPlans();

            group.UpdateBillingPlansCommand.Execute();

            // Every unbilled installment of 100 is split 60 % and 40 %, giving 60 on 402 and 40 on
            // 403. Both plans are announced in the order they were selected.
            Assert.True(closed);
            Assert.Equal(new[] { this.plan.BillingPlanId, second.BillingPlanId }, announced);
            foreach (var id in new[] { this.plan.BillingPlanId, second.BillingPlanId })
            {
                var installments = this.host.Data.GetBillingPlan(id).Installments;
                Assert.Equal("402", Assert.Single(installments[0].Accounts).Account);
                Assert.All(installments.Skip(1), x =>
                    Assert.Equal(new[] { ("402", 60m), ("403", 40m) }, x.Accounts.Select(a => (a.Account, a.Value))));
            }
        }

        [Fact]
        public async Task GroupModification_WarnsOfAConfirmedPlan_AndLeavesIt()
        {
            // A confirmed plan is selected for a group change, so the warning must name its
            // document and its installments must stay on 402.
            this.host.Data.SetConfirmed(new[] { this.plan.BillingPlanId }, true);
            var preview = this.host.Resolve<RmkPlanPreviewComponentViewModel>();
            await preview.ReloadAsync();
            var group = this.host.Resolve<EditGroupBillingPlanViewModel>();
            group.BillingPlanInstallmentAccounts.Add(new BillingPlanInstallmentAccountViewModel { Account = new AccountIdentifier("403"), Percentage = 100 });
            group.SelectedPlans = preview.PlanDetails.Where(x => x.AccountNumber == null).ToList();
            group.targetBillingPlan = this.host.Resolve<UnitBillingPlanComponentViewModel>();
            group.ChangeAccounts = true;

            // The warning is shown before the update command runs, and it must be the only
            // message.
            group.ShowWarningIfExists();
            group.UpdateBillingPlansCommand.Execute();

            Assert.Contains("PK 1/12", Assert.Single(this.host.Messages.Messages));
            Assert.All(this.host.Data.GetBillingPlan(this.plan.BillingPlanId).Installments, x => Assert.Equal("402", Assert.Single(x.Accounts).Account));
        }

        /// <summary>
        /// Opens the single-plan editor on the constructor's plan by setting the plan and then its
        /// creation record. An optional navigator answers the editor's dialogs.
        /// </summary>
        private EditUnitBillingPlanViewModel Edit(Fake<IRmkModuleNavigator> navigator = null)
        {
            var edit = navigator == null ? this.host.Resolve<EditUnitBillingPlanViewModel>() : this.host.ResolveWith<EditUnitBillingPlanViewModel>(navigator);
            edit.Vm.SetBillingPlan(this.plan.BillingPlanId);
            edit.Vm.SetRecordId(this.plan.CreationDocument.RecordId);
            return edit;
        }

        /// <summary>
        /// The plans announced as saved from now on.
        /// </summary>
        private List<BillingPlanId> SavedPlans()
        {
            // Returns the live list, which keeps filling as later saves are published.
            var announced = new List<BillingPlanId>();
            this.host.Resolve<IEventAggregator>().GetEvent<BillingPlanSavedEvent>().Subscribe(announced.Add);
            return announced;
        }

        /// <summary>
        /// Finds a month's period row by its yyyy-MM key, and Single throws if that month has no
        /// row or more than one.
        /// </summary>
        private BillingPlanInstallmentPeriod Row(EditUnitBillingPlanViewModel edit, DateTime month) =>
            edit.Vm.Periods.OfType<BillingPlanInstallmentPeriod>().Single(x => x.ParentKey == month.ToString("yyyy-MM"));
    }
}
