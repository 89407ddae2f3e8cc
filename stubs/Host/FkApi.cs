// Stand-in for the host accounting program's FK API (Sage.PL.FK.Api.*): models, enums, the
// error-question services and the host navigator. The host is not served here.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.BusinessLayer.Models;

namespace Sage.PL.FK.Api.Interfaces.Models
{
    public class AccountIdentifier
    {
        public static readonly AccountIdentifier Empty = new AccountIdentifier(string.Empty);

        public AccountIdentifier(string number) => this.Number = number;

        public string Number { get; }

        public bool IsValid => !string.IsNullOrWhiteSpace(this.Number);
    }
}

namespace Sage.PL.FK.Api.Interfaces
{
    public interface IModuleLicenceCodeProvider
    {
        string ModuleLicenceCode { get; }
    }
}

namespace Sage.PL.FK.Api.Interfaces.Services
{
    public interface IFkNavigator
    {
        void ChooseAccountFromPlan(object owner, string accountNumber, Action<int, string> onAccountChosen, Action onCancel);

        void OpenDocument(int documentYearId, int documentKind, int documentId);
    }

    /// <summary>
    /// Stand-in for the host's navigator: choosing from the chart of accounts takes the account of
    /// that number, else the first one that starts with it; opening a document only records it.
    /// </summary>
    public class FkNavigatorStandIn : IFkNavigator
    {
        private readonly IChartOfAccountsService chartOfAccounts;

        public FkNavigatorStandIn(IChartOfAccountsService chartOfAccounts) => this.chartOfAccounts = chartOfAccounts;

        public List<(int DocumentYearId, int DocumentKind, int DocumentId)> OpenedDocuments { get; } =
            new List<(int, int, int)>();

        public void ChooseAccountFromPlan(object owner, string accountNumber, Action<int, string> onAccountChosen, Action onCancel)
        {
            var accounts = this.chartOfAccounts.GetAccounts().OrderBy(x => x.Number, StringComparer.Ordinal).ToList();
            var chosen = accounts.FindIndex(x => x.Number == accountNumber);
            if (chosen < 0)
            {
                chosen = accounts.FindIndex(x => x.Number.StartsWith(accountNumber ?? string.Empty, StringComparison.Ordinal));
            }

            if (chosen < 0)
            {
                onCancel();
                return;
            }

            onAccountChosen(chosen + 1, accounts[chosen].Number);
        }

        public void OpenDocument(int documentYearId, int documentKind, int documentId) =>
            this.OpenedDocuments.Add((documentYearId, documentKind, documentId));
    }

    public interface ICheckErrorsService
    {
        bool AllowContinue(List<string> errors, List<string> warnings, string title);

        void DoNotAllowContinue(string errorMessage, string title);
    }

    /// <summary>The host's chart of accounts with the RMK flags of each account.</summary>
    public interface IChartOfAccountsService
    {
        IList<RmkAccount> GetAccounts();

        void SetCanCreate(string accountNumber, bool canCreate);
    }

    /// <summary>The host's document records and billing plans.</summary>
    public interface IBillingPlanService
    {
        IList<DocumentRecord> GetRecordsWithoutBillingPlan();

        IList<DocumentRecord> GetCorrectionRecords(BillingPlan billingPlan, IEnumerable<int> excludedRecordIds);

        BillingPlan CreateBillingPlan(BillingPlanCreationDocument creationDocument, BillingPlanCreationCriteria criteria);

        BillingPlan GetBillingPlan(BillingPlanId billingPlanId);

        void SaveBillingPlan(BillingPlan billingPlan);

        IList<BillingPlanRecord> GetBillingPlanRecords();

        IList<AdditionalFieldsDefinition> GetAdditionalFieldsDefinitions();

        void SetConfirmed(IEnumerable<BillingPlanId> billingPlanIds, bool isConfirmed);

        bool DeleteBillingPlan(BillingPlanId billingPlanId);

        void BillMonth(IEnumerable<BillingPlanId> billingPlanIds, DateTime month);
    }
}

namespace Sage.PL.FK.Api.ViewLayer.Interfaces.Services
{
    public interface ICheckErrorsUIService
    {
        bool AllowContinue(List<string> errors, List<string> warnings, string title);

        void DoNotAllowContinue(string errorMessage, string title);
    }
}

namespace Sage.PL.FK.Api.BusinessLayer.Enums
{
    public enum FieldType { Have, Due }

    public enum ShownBillingKind { All, Confirmed, Unconfirmed }

    public enum ReportRangeType { AllRows, SelectedRows }
}

namespace Sage.PL.FK.Api.BusinessLayer.Models
{
    /// <summary>
    /// One month and side of the plans grid; <see cref="Name"/> is the key of the record's
    /// indexer.
    /// </summary>
    public class AdditionalFieldsDefinition
    {
        public string Name { get; set; }

        public Enums.FieldType FieldType { get; set; }

        public DateTime Month { get; set; }

        public string Label { get; set; }
    }
}

namespace Sage.PL.FK.Api.BusinessLayer.Extensions
{
    public static class StringExtensions
    {
        public static bool IsGuid(this string value) => Guid.TryParse(value, out _);
    }
}
