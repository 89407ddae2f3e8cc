// Stand-in for the host's data services (chart of accounts, document records, billing plans):
// in memory, empty at first; the example or a test gives it its data. The host is not served here.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.FK.Api.BusinessLayer.Enums;
using Sage.PL.FK.Api.BusinessLayer.Models;
using Sage.PL.FK.Api.Interfaces.Services;

namespace Sage.PL.FK.Api.BusinessLayer
{
    /// <summary>
    /// Keeps accounts, records and saved plans in three lists; SaveBillingPlan replaces a plan of
    /// the same id with its Copy, GetBillingPlan hands out a Copy, and the IsCreating flag, the
    /// unplanned records, the grid rows and the month columns are all worked out from the saved
    /// plans on each call.
    /// </summary>
    public class InMemoryFkData : IChartOfAccountsService, IBillingPlanService
    {
        private readonly List<RmkAccount> accounts = new List<RmkAccount>();
        private readonly List<DocumentRecord> records = new List<DocumentRecord>();
        private readonly List<BillingPlan> plans = new List<BillingPlan>();
        private int lastBillingDocumentId;

        public void AddAccount(string number, string name, string parentNumber = null, bool canCreate = false) =>
            this.accounts.Add(new RmkAccount { Number = number, Name = name, ParentNumber = parentNumber, CanCreate = canCreate });

        public DocumentRecord AddRecord(int documentYearId, int documentId, int recordId, string documentNumber, DateTime date,
            string account, DocumentSideEnum side, decimal amount)
        {
            var record = new DocumentRecord
            {
                Id = this.records.Count + 1,
                DocumentYearId = documentYearId,
                DocumentId = documentId,
                RecordId = recordId,
                DocumentNumber = documentNumber,
                DocumentDate = date,
                AccountFullNumber = $"{account} {documentNumber}/{recordId}",
                ParentAccountNumber = account,
                Side = new DocumentSide(side),
                Amount = amount
            };
            this.records.Add(record);
            return record;
        }

        public IList<RmkAccount> GetAccounts() => this.accounts.Select(x => new RmkAccount
        {
            Number = x.Number,
            Name = x.Name,
            ParentNumber = x.ParentNumber,
            CanCreate = x.CanCreate,
            IsCreating = this.plans.Any(p => p.CreationDocument.Account.Number == x.Number)
        }).ToList();

        public void SetCanCreate(string accountNumber, bool canCreate) =>
            this.accounts.Single(x => x.Number == accountNumber).CanCreate = canCreate;

        /// <summary>A record counts as planned once a saved plan is made from it or corrected by it.</summary>
        public IList<DocumentRecord> GetRecordsWithoutBillingPlan() => this.records.Where(r => !this.plans.Any(p =>
            IsCreationRecord(p, r) || p.CorrectionDocuments.Any(c => c.RecordId == r.Id))).ToList();

        public IList<DocumentRecord> GetCorrectionRecords(BillingPlan billingPlan, IEnumerable<int> excludedRecordIds) =>
            this.GetRecordsWithoutBillingPlan().Where(r => r.ParentAccountNumber == billingPlan.CreationDocument.Account.Number &&
                !excludedRecordIds.Contains(r.Id) && !IsCreationRecord(billingPlan, r)).ToList();

        public BillingPlan CreateBillingPlan(BillingPlanCreationDocument creationDocument, BillingPlanCreationCriteria criteria) =>
            BillingPlan.Create(creationDocument, criteria);

        public BillingPlan GetBillingPlan(BillingPlanId billingPlanId) => this.Find(billingPlanId)?.Copy();

        public void SaveBillingPlan(BillingPlan billingPlan)
        {
            this.plans.RemoveAll(x => x.BillingPlanId.Equals(billingPlan.BillingPlanId));
            this.plans.Add(billingPlan.Copy());
        }

        public IList<BillingPlanRecord> GetBillingPlanRecords() => this.plans.Select(ToRecord).ToList();

        public IList<AdditionalFieldsDefinition> GetAdditionalFieldsDefinitions() => this.plans
            .SelectMany(p => p.Installments.Select(i => i.Month)).Distinct().OrderBy(x => x)
            .SelectMany(m => new[] { FieldType.Due, FieldType.Have }.Select(t => new AdditionalFieldsDefinition
            {
                Name = FieldName(t, m),
                FieldType = t,
                Month = m,
                Label = $"{(t == FieldType.Due ? "Wn" : "Ma")} {m:MM.yyyy}"
            })).ToList();

        public void SetConfirmed(IEnumerable<BillingPlanId> billingPlanIds, bool isConfirmed)
        {
            foreach (var id in billingPlanIds)
            {
                this.Find(id).IsConfirmed = isConfirmed;
            }
        }

        /// <summary>A plan with a billed installment is not deleted.</summary>
        public bool DeleteBillingPlan(BillingPlanId billingPlanId)
        {
            var plan = this.Find(billingPlanId);
            return plan != null && !plan.Installments.Any(x => x.IsBilled) && this.plans.Remove(plan);
        }

        /// <summary>Bills the month's unbilled installments of the plans on one new billing document.</summary>
        public void BillMonth(IEnumerable<BillingPlanId> billingPlanIds, DateTime month)
        {
            this.lastBillingDocumentId = Math.Max(this.lastBillingDocumentId, this.records.Select(x => x.DocumentId).DefaultIfEmpty().Max()) + 1;
            foreach (var installment in billingPlanIds.SelectMany(id => this.Find(id).Installments)
                         .Where(x => !x.IsBilled && x.Month.Year == month.Year && x.Month.Month == month.Month))
            {
                installment.IsBilled = true;
                installment.BillingDocumentId = this.lastBillingDocumentId;
                installment.BillingDocumentYearId = month.Year;
            }
        }

        private BillingPlan Find(BillingPlanId billingPlanId) => this.plans.FirstOrDefault(x => x.BillingPlanId.Equals(billingPlanId));

        private static bool IsCreationRecord(BillingPlan plan, DocumentRecord record) =>
            !plan.CreationDocument.IsEmptyCreationDocument && plan.CreationDocument.DocumentId == record.DocumentId &&
            plan.CreationDocument.RecordId == record.RecordId && plan.CreationDocument.DocumentYearId == record.DocumentYearId;

        private static string FieldName(FieldType fieldType, DateTime month) => $"{fieldType}_{month:yyyy_MM}";

        /// <summary>
        /// The plan's side holds its figures: BO the amount with corrections, BZ what is left to
        /// bill, Plan BZ what no installment takes; the installments stand on the other side.
        /// </summary>
        private static BillingPlanRecord ToRecord(BillingPlan plan)
        {
            var document = plan.CreationDocument;
            var isDue = document.Side.DocumentSideValue == DocumentSideEnum.Debit;
            decimal? correction = plan.CorrectionDocuments.Count == 0 ? null : plan.CorrectionDocuments.Sum(plan.SignedValue);
            var opening = document.Amount.Value + correction.GetValueOrDefault();
            var closing = opening - plan.Installments.Where(x => x.IsBilled).Sum(x => x.Value);
            var planned = opening - plan.Installments.Sum(x => x.Value);
            var record = new BillingPlanRecord
            {
                Id = plan.BillingPlanId.ToString(),
                DocumentId = document.IsEmptyCreationDocument ? null : document.DocumentId,
                RecordId = document.IsEmptyCreationDocument ? null : document.RecordId,
                DocumentYearId = document.IsEmptyCreationDocument ? null : document.DocumentYearId,
                Account = document.DocumentNumber,
                DocumentName = document.DocumentNumber,
                DocumentDate = document.Date,
                ParentAccountNumber = document.Account.Number,
                Side = document.Side,
                Amount = document.Amount.Value,
                Correction = correction,
                DueBO = isDue ? opening : null,
                HaveBO = isDue ? null : opening,
                DueBZ = isDue ? closing : null,
                HaveBZ = isDue ? null : closing,
                PlanDueBZ = isDue ? planned : null,
                PlanHaveBZ = isDue ? null : planned,
                IsConfirmed = plan.IsConfirmed,
                IsBilled = plan.Installments.All(x => x.IsBilled),
                FirstMonth = plan.Installments.Select(x => x.Month).DefaultIfEmpty(document.Date).Min(),
                FirstUnbilledMonth = plan.Installments.Where(x => !x.IsBilled).Select(x => (DateTime?)x.Month).Min(),
                DimensioningStatus = plan.DimensioningStatus
            };
            foreach (var installment in plan.Installments)
            {
                record.Costs[FieldName(isDue ? FieldType.Have : FieldType.Due, installment.Month)] = new BillingInstallmentCost
                {
                    Cost = installment.Value,
                    IsBilled = installment.IsBilled,
                    BillingDocumentId = installment.BillingDocumentId,
                    BillingDocumentYearId = installment.BillingDocumentYearId
                };
            }

            return record;
        }
    }
}
