/*
 * Checks the chart of accounts view model, the creation component's list of records still waiting
 * for a plan, and two navigator calls. Each test seeds accounts and records through host.Data and
 * resolves the component under test. It then acts on that component and reads host.Data or the
 * component back. In the creation list, account rows and record rows share one collection and are
 * told apart by Id, which is 0 on an account row.
 */
using System.Collections.Generic;
using System.Linq;
using Sage.PL.FK.Api.Interfaces.Models;
using Sage.PL.FK.Api.Interfaces.Services;
using Sage.PL.RMK.ApplicationLayer.Interfaces;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using Xunit;

namespace Sage.PL.RMK.Tests
{
    /// <summary>
    /// Jobs 2, 3 and 15: the RMK accounts, the records still to plan, choosing an account.
    /// </summary>
    public class AccountsAndRecordsTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with its own empty host.
        /// </summary>
        private readonly TestHost host = new TestHost();

        [Fact]
        public void Accounts_LoadAsATree_AndOnlyACommitSavesCanCreate()
        {
            this.host.Data.AddAccount("640", "RMK czynne");
            this.host.Data.AddAccount("640-1", "Ubezpieczenia", "640");
            var accounts = this.host.Resolve<AccountsViewModel>();

            // The child row is found by its parent's number, and Account shows number and name
            // joined by a colon.
            var child = Assert.Single(accounts.Accounts, x => x.ParrentAccountName == "640");
            Assert.Equal("640-1 : Ubezpieczenia", child.Account);
            Assert.Equal("640-1", child.FullAccountName);

            // Setting CanCreate only changes the row, and host data stays untouched until the
            // commit.
            child.CanCreate = true;
            Assert.False(this.host.Data.GetAccounts().Single(x => x.Number == "640-1").CanCreate);

            // The commit writes each row's flag back, so the edited child becomes true and the
            // untouched parent stays false.
            accounts.CommitDataCommand.Execute();
            Assert.True(this.host.Data.GetAccounts().Single(x => x.Number == "640-1").CanCreate);
            Assert.False(this.host.Data.GetAccounts().Single(x => x.Number == "640").CanCreate);
        }

        [Fact]
        public void Reload_ListsUnplannedRecordsOfAllowedAccounts_UnderTheirAccounts()
        {
            this.host.Data.AddAccount("640", "RMK czynne", canCreate: true);
            this.host.Data.AddAccount("640-1", "Ubezpieczenia", "640", true);
            this.host.Data.AddAccount("402", "Usługi obce");
            // Only this record should pass the filter. The one on 402 sits on an account without
            // canCreate, and the third drops out once SavePlan gives it a plan.
            var onAllowed = this.host.AddRecord(1200m, 1, "640-1");
            this.host.AddRecord(500m, 2, "402");
            var planned = this.host.AddRecord(300m, 3, "640-1");
            this.host.SavePlan(planned);
            var creation = this.host.Resolve<RmkPlanCreationComponentViewModel>();
            var loading = new List<bool>();
            creation.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(creation.IsLoading)) loading.Add(creation.IsLoading);
            };

            creation.Reload();

            // IsLoading must rise to true and fall back to false during one Reload, with one
            // change notification each.
            Assert.Equal(new[] { true, false }, loading);
            // Account rows carry Id 0, so the single nonzero row is the record, and its account
            // row must have 640 as its parent.
            var record = Assert.Single(creation.Accounts, x => x.Id != 0);
            Assert.Equal(onAllowed.Id, record.Id);
            var account = Assert.Single(creation.Accounts, x => x.AccountFullNumber == record.ParentAccountNumber);
            Assert.Equal(0, account.Id);
            Assert.Equal("640", account.ParentAccountNumber);
            Assert.DoesNotContain(creation.Accounts, x => x.AccountFullNumber == "402");
        }

        [Fact]
        public void OpenBillingDocument_OpensTheDocumentInTheHost()
        {
            this.host.Resolve<IRmkModuleNavigator>().OpenBillingDocument(15, 2026);

            // The host navigator records exactly one opened document, as the tuple the test
            // expects.
            Assert.Equal((2026, 1, 15), Assert.Single(((FkNavigatorStandIn)this.host.Resolve<IFkNavigator>()).OpenedDocuments));
        }

        [Fact]
        public void ShowSelectAccountFromPlanView_HandsBackTheChosenAccount()
        {
            this.host.Data.AddAccount("402", "Usługi obce");
            this.host.Data.AddAccount("402-7", "Usługi serwisowe", "402");
            AccountIdentifier chosen = null;

            // A partial number is passed, and the chosen account reaches the callback, which the
            // test expects to be the one child under 402.
            this.host.Resolve<IRmkModuleNavigator>().ShowSelectAccountFromPlanView(new AccountIdentifier("402-"), x => chosen = x);

            Assert.Equal("402-7", chosen.Number);
        }
    }
}
