/*
 * Checks plan creation: the wizard's installments and rounding, and splitting a record's value
 * over accounts by percentage or by weight. It also checks the question asked when value is left
 * over, and opening the wizard for a BO plan with no source document. Plans are mostly made
 * through host.SavePlan, which takes a record, an installment count and an optional change to the
 * wizard's criteria.
 */
using System;
using System.Linq;
using Sage.PL.Common.Interfaces;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.Interfaces.Models;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Xunit;

namespace Sage.PL.RMK.Tests
{
    /// <summary>
    /// Jobs 4 and 5: the new plan wizard and the BO plan.
    /// </summary>
    public class NewPlanTests
    {
        private readonly TestHost host = new TestHost();

        [Fact]
        public void Finish_TwelveInstallmentsOf1200_SavedAndTheRecordLeavesTheList()
        {
            // The record must appear in the creation list first, so its later absence comes from
            // the save.
            var record = this.host.AddRecord(1200m);
            var creation = this.host.Resolve<RmkPlanCreationComponentViewModel>();
            creation.Reload();
            Assert.Contains(creation.Accounts, x => x.Id == record.Id);

            var plan = this.host.SavePlan(record);

            var saved = this.host.Data.GetBillingPlan(plan.BillingPlanId);
            // Expects twelve consecutive first-of-month installments from January, each 1200 / 12
            // = 100.
            Assert.Equal(Enumerable.Range(0, 12).Select(i => new DateTime(2026, 1, 1).AddMonths(i)), saved.Installments.Select(x => x.Month));
            Assert.All(saved.Installments, x => Assert.Equal(100m, x.Value));
            Assert.DoesNotContain(creation.Accounts, x => x.Id == record.Id);
        }

        [Theory]
        [InlineData(BillingPlanRounding.MinIndex, 0)]
        [InlineData(BillingPlanRounding.MaxIndex, 2)]
        public void Rounding_PutsTheCentLeftWhereItSays(BillingPlanRounding rounding, int roundedInstallment)
        {
            // 1000 over 3 installments gives 333.33 three times with one cent left over, since
            // 1000 - 999.99 = 0.01. MinIndex puts that cent on the first installment and MaxIndex
            // on the last, making that one 333.34.
            var plan = this.host.SavePlan(this.host.AddRecord(1000m), 3, x => x.Rounding = rounding);

            var values = plan.Installments.Select(x => x.Value).ToList();
            Assert.Equal(333.34m, values[roundedInstallment]);
            Assert.Equal(2, values.Count(x => x == 333.33m));
        }

        [Fact]
        public void Split_ByPercentageAndByWeight_GivesTheAccountValues()
        {
            var criteria = this.host.StartWizard(this.host.AddRecord(1200m)).InstallmentsCreationComponentViewModel;
            // A second account row is added so the value can be split in two.
            criteria.BillingPlanInstallmentAccounts.Add(new BillingPlanInstallmentAccountViewModel());
            var accounts = criteria.BillingPlanInstallmentAccounts;

            // 70 % and 30 % of 1200 give 840 and 360, leaving nothing remaining.
            accounts[0].Percentage = 70;
            accounts[1].Percentage = 30;
            Assert.Equal(new[] { 840m, 360m }, accounts.Select(x => x.Value));
            Assert.Equal(0m, criteria.GetRemainingValue());

            criteria.InstallmentAccountType = InstallmentAccountType.Weight;
            // Weights 2 and 1 share 1200 as two thirds and one third, giving 800 and 400.
            accounts[0].Weight = 2;
            accounts[1].Weight = 1;
            Assert.Equal(new[] { 800m, 400m }, accounts.Select(x => x.Value));
            Assert.Equal(0m, criteria.GetRemainingValue());
        }

        [Fact]
        public void Finish_WithARemainingValue_AsksAndCancelSavesNothing()
        {
            this.host.Messages.Answer = MessageResult.Cancel;

            // A fixed value of 1000 on the single account leaves 1200 - 1000 = 200 unassigned,
            // which triggers the question. Answering Cancel means the plan is not stored.
            var plan = this.host.SavePlan(this.host.AddRecord(1200m), 12, x =>
            {
                x.InstallmentAccountType = InstallmentAccountType.ValueType;
                x.BillingPlanInstallmentAccounts[0].Value = 1000m;
            });

            Assert.Equal(1000m, plan.Installments.Sum(x => x.Value));
            // The decimal separator depends on culture, so commas are swapped for dots before
            // matching.
            Assert.Contains("Pozostała wartość do rozliczenia: 200.00.", this.host.Messages.Messages.Select(x => x.Replace(',', '.')));
            Assert.Null(this.host.Data.GetBillingPlan(plan.BillingPlanId));
        }

        [Fact]
        public void Set_OnAnAccountRow_OpensTheWizardWithTheBoDocument()
        {
            var navigator = Fake<IRmkModuleNavigator>.Create();
            var closed = false;
            var bo = this.host.ResolveWith<BillingPlanWithoutDocumentCreationViewModel>(navigator);
            // Initialize takes an account row with no document and a callback that runs when the
            // dialog closes.
            bo.Initialize(new DocumentRecord { AccountFullNumber = "640-1" }, () => closed = true);
            bo.IsCredit = true;
            bo.Date = new DateTime(2026, 1, 1);
            bo.Cost = 600m;
            bo.Description = "BO 2026";

            bo.SetCommand.Execute();

            // SetCommand should pass one creation document to ShowNewBoPlanDialog, built from the
            // row's account and the entered side, date and amount and marked as empty, and then
            // close the dialog.
            var document = (BillingPlanCreationDocument)Assert.Single(navigator.Calls, x => x.Method == nameof(IRmkModuleNavigator.ShowNewBoPlanDialog)).Args[0];
            Assert.Equal("640-1", document.Account.Number);
            Assert.Equal(DocumentSideEnum.Credit, document.Side.DocumentSideValue);
            Assert.Equal(new DateTime(2026, 1, 1), document.Date);
            Assert.Equal(600m, document.Amount.Value);
            Assert.True(document.IsEmptyCreationDocument);
            Assert.True(closed);
        }
    }
}
