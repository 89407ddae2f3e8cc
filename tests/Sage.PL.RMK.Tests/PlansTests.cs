/*
 * Covers the plan preview: loading plans into a grid of account rows and plan rows with a Have and
 * a Due column per month, confirming and unlocking, deleting, the settings dialog, and print and
 * export. Every test starts with two saved plans, 1200 over 12 months and 600 over 3 months. These
 * show as documents PK 1/12 and PK 2/12 under account 640. Dialogs are answered by a navigator
 * from Fake<IRmkModuleNavigator>.Create, whose Answers map a method name to a reply and whose
 * Calls record what was asked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.BusinessLayer.Enums;
using Sage.PL.RMK.ApplicationLayer.DTOs;
using Sage.PL.RMK.ApplicationLayer.Helpers;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Xunit;

namespace Sage.PL.RMK.Tests
{
    /// <summary>
    /// Jobs 6 to 9 and 13: the plans, their settings, confirm, unlock, delete, print and export.
    /// </summary>
    public class PlansTests
    {
        private readonly TestHost host = new TestHost();
        private readonly BillingPlan yearPlan;
        private readonly BillingPlan quarterPlan;

        public PlansTests()
        {
            // Runs again for each test, so every test gets both plans fresh.
            this.yearPlan = this.host.SavePlan(this.host.AddRecord(1200m, 1));
            this.quarterPlan = this.host.SavePlan(this.host.AddRecord(600m, 2), 3);
        }

        [Fact]
        public async Task ReloadAsync_ReadsThePlansBack_WithAHaveAndADueColumnPerMonth()
        {
            var preview = this.host.Resolve<RmkPlanPreviewComponentViewModel>();
            var loading = new List<bool>();
            preview.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(preview.IsLoading)) loading.Add(preview.IsLoading);
            };

            await preview.ReloadAsync();

            // IsLoading must go true then false around one load.
            Assert.Equal(new[] { true, false }, loading);
            var definitions = preview.GetAdditionalFieldsDefinitions().ToList();
            // Twelve months, each with a Have and a Due column, make 24 definitions.
            Assert.Equal(24, definitions.Count);
            var march = definitions.Single(x => x.FieldType == FieldType.Have && x.Month == new DateTime(2026, 3, 1));
            Assert.Equal("Ma 03.2026", march.Label);
            var account = Assert.Single(preview.PlanDetails, x => x.AccountNumber == "640");
            Assert.Equal("640 : RMK czynne", account.Account);
            var quarter = Assert.Single(preview.PlanDetails, x => x.DocumentName == "PK 2/12");
            Assert.Equal("640", quarter.ParentAccountNumber);
            // With nothing billed, the quarter plan's DueBO and DueBZ are both the full 600,
            // PlanDueBZ is 0 and HaveBO is empty.
            Assert.Equal(600m, quarter.DueBO);
            Assert.Equal(600m, quarter.DueBZ);
            Assert.Equal(0m, quarter.PlanDueBZ);
            Assert.Null(quarter.HaveBO);
            // 600 / 3 = 200 falls in March, the quarter plan's last month, and April has no cell.
            // March's Have column sums to 100 from the year plan plus 200, giving 300.
            Assert.Equal(200m, ((BillingInstallmentCost)quarter[march.Name]).Cost);
            Assert.Null(quarter[definitions.Single(x => x.FieldType == FieldType.Have && x.Month.Month == 4).Name]);
            Assert.Equal(300m, BillingInstallmentCostCalculationHelper.SumCosts(preview.PlanDetails, march.Name));
        }

        [Fact]
        public async Task AccountRows_AreConfirmedAsThePlansBelowThem_AndOpenNoPlan()
        {
            // Two more accounts under 640, one holding a confirmed plan and one an unconfirmed
            // plan, so each account row's IsConfirmed can be checked.
            this.host.Data.AddAccount("641", "RMK zatwierdzone", "640", true);
            this.host.Data.AddAccount("642", "RMK niezatwierdzone", "640", true);
            var confirmed = this.host.SavePlan(this.host.AddRecord(300m, 3, "641"), 3);
            this.host.SavePlan(this.host.AddRecord(300m, 4, "642"), 3);
            this.host.Data.SetConfirmed(new[] { confirmed.BillingPlanId }, true);
            var navigator = Fake<IRmkModuleNavigator>.Create();
            var preview = this.host.ResolveWith<RmkPlanPreviewComponentViewModel>(navigator);

            await preview.ReloadAsync();

            BillingPlanRecord Account(string number) => preview.PlanDetails.Single(x => x.AccountNumber == number);
            Assert.True(Account("641").IsConfirmed);
            Assert.False(Account("642").IsConfirmed);
            // 640 has both confirmed and unconfirmed plans below it, so its state is null.
            Assert.Null(Account("640").IsConfirmed);
            // Editing an account row must ask the navigator nothing.
            preview.EditBillingPlanCommand.Execute(Account("642"));
            Assert.Empty(navigator.Calls);
        }

        [Fact]
        public void ConfirmThenUnlock_FlipsIsConfirmedInTheHost()
        {
            var preview = this.host.Resolve<RmkPlanPreviewComponentViewModel>();
            var ids = new List<BillingPlanId> { this.yearPlan.BillingPlanId };

            // Only the listed plan changes, and the quarter plan stays unconfirmed.
            preview.ConfirmBillingPlans(ids);
            Assert.True(this.host.Data.GetBillingPlan(this.yearPlan.BillingPlanId).IsConfirmed);
            Assert.False(this.host.Data.GetBillingPlan(this.quarterPlan.BillingPlanId).IsConfirmed);

            preview.UnlockBillingPlans(ids);
            Assert.False(this.host.Data.GetBillingPlan(this.yearPlan.BillingPlanId).IsConfirmed);
        }

        [Fact]
        public void Delete_RemovesAnUnbilledPlan_AndRefusesABilledOneWithItsDocumentAndDate()
        {
            // Billing January of the quarter plan makes it undeletable.
            this.host.Data.BillMonth(new[] { this.quarterPlan.BillingPlanId }, new DateTime(2026, 1, 1));

            this.host.Resolve<RmkPlanPreviewComponentViewModel>()
                .DeleteBillingPlans(new List<BillingPlanId> { this.yearPlan.BillingPlanId, this.quarterPlan.BillingPlanId });

            // The unbilled year plan is removed and the billed one stays. A single message names
            // the billed plan's document and the date the test expects.
            Assert.Null(this.host.Data.GetBillingPlan(this.yearPlan.BillingPlanId));
            Assert.NotNull(this.host.Data.GetBillingPlan(this.quarterPlan.BillingPlanId));
            var message = Assert.Single(this.host.Messages.Messages);
            Assert.Contains("PK 2/12", message);
            Assert.Contains(new DateTime(2026, 1, 10).ToString(), message);
        }

        [Fact]
        public void PreviewSettings_CancelRestoresTheOriginalValues_OkCommitsThem()
        {
            var navigator = Fake<IRmkModuleNavigator>.Create();
            var preview = this.host.ResolveWith<RmkPlanPreviewComponentViewModel>(navigator);
            var announced = 0;
            preview.PropertyChanged += (_, e) => announced += e.PropertyName == nameof(preview.PreviewSettings) ? 1 : 0;
            var confirm = false;
            // The dialog answer edits the settings it is given. On cancel, RestoreOriginalValues
            // puts back All, and on OK the command commits Confirmed.
            navigator.Answers[nameof(IRmkModuleNavigator.ShowPlanPreviewSettingsDialog)] = args =>
            {
                var settings = (PlanPreviewSettingsViewModel)args[0];
                settings.ShownBillingKind = ShownBillingKind.Confirmed;
                settings.DueInstallments = false;
                settings.Period = new DateTime(2026, 3, 17);
                if (confirm) settings.CommitSettingsCommand.Execute();
                else settings.RestoreOriginalValues();
                Assert.Equal(confirm ? ShownBillingKind.Confirmed : ShownBillingKind.All, settings.ShownBillingKind);
                return confirm;
            };

            preview.ShowPreviewSettings();
            // After a cancel, the preview settings are unchanged and no change notification is
            // raised.
            Assert.Equal(ShownBillingKind.All, preview.PreviewSettings.ShownBillingKind);
            Assert.Equal(0, announced);

            confirm = true;
            preview.ShowPreviewSettings();
            Assert.Equal(ShownBillingKind.Confirmed, preview.PreviewSettings.ShownBillingKind);
            Assert.False(preview.PreviewSettings.DueInstallments);
            // After a commit, the 17th of March is stored as the first of March and
            // PreviewSettings is announced once.
            Assert.Equal(new DateTime(2026, 3, 1), preview.PreviewSettings.Period);
            Assert.Equal(1, announced);
        }

        [Fact]
        public void HidingDueColumns_GivesAChangedCopy_ThatIsAnnounced()
        {
            var preview = this.host.Resolve<RmkPlanPreviewComponentViewModel>();
            var original = preview.PreviewSettings;
            var announced = 0;
            preview.PropertyChanged += (_, e) => announced += e.PropertyName == nameof(preview.PreviewSettings) ? 1 : 0;

            // SetDueInstallments returns a changed copy while the original keeps true, and
            // assigning the copy raises one notification.
            preview.PreviewSettings = preview.PreviewSettings.SetDueInstallments(false);

            Assert.Equal(1, announced);
            Assert.False(preview.PreviewSettings.DueInstallments);
            Assert.True(original.DueInstallments);
        }

        [Fact]
        public void PrintAndExport_HandTheChosenRangeToTheView()
        {
            var navigator = Fake<IRmkModuleNavigator>.Create();
            // The answer selects SelectedRows and opening the file after export, then returns true
            // to confirm.
            navigator.Answers[nameof(IRmkModuleNavigator.ShowPrintOrExportSettingsDialog)] = args =>
            {
                ((PrintOrExportViewModel)args[0]).Range = ReportRangeType.SelectedRows;
                ((PrintOrExportViewModel)args[0]).OpenFileAfterExport = true;
                return true;
            };
            var preview = this.host.ResolveWith<RmkPlanPreviewComponentViewModel>(navigator);
            ReportRangeType? printed = null;
            PrintOrExportSettings exported = null;
            preview.PrintDataAction += x => printed = x;
            preview.ExportToExcelAction += x => exported = x;

            // Print passes only the range to PrintDataAction, while Export passes the whole
            // settings to ExportToExcelAction.
            preview.Print();
            preview.Export();

            Assert.Equal(ReportRangeType.SelectedRows, printed);
            Assert.Equal(ReportRangeType.SelectedRows, exported.Range);
            Assert.True(exported.OpenFileAfterExport);
        }
    }
}
