// Stand-in for the host's billing plan domain model (Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel):
// a plan is computed from its creation document and criteria. The host is not served here.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.BillingPlanCorrectionDocument;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.Utils;

namespace Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.Utils
{
    public class Money
    {
        public Money(decimal value, Currency currency)
        {
            this.Value = value;
            this.Currency = currency;
        }

        public decimal Value { get; }

        public Currency Currency { get; }
    }
}

namespace Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.BillingPlanCorrectionDocument
{
    /// <summary>A document record that corrects a plan's amount from its month on.</summary>
    public class BillingPlanCorrectionDocumentSnapshot
    {
        public int RecordId { get; set; }

        public string Account { get; set; }

        public string Description { get; set; }

        public DocumentSide DocumentSide { get; set; }

        public int ParentDocumentId { get; set; }

        public int DocumentRecordId { get; set; }

        public int DocumentYearId { get; set; }

        public DateTime Month { get; set; }

        public decimal Value { get; set; }
    }
}

namespace Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel
{
    public enum Currency { Base }

    public enum DocumentSideEnum { Debit, Credit }

    /// <summary>Which installment (MinIndex, MaxIndex) or month takes the cents left by an even split.</summary>
    public enum BillingPlanRounding { MinIndex, MaxIndex, MonthAfterSettlementCompletion, LastMonth }

    public enum InstallmentAccountType { Percentage, Weight, ValueType }

    public enum BillingPlanDimensioningStatus { None, Complete, Incomplete }

    public class DocumentSide
    {
        public DocumentSide(DocumentSideEnum documentSideValue) => this.DocumentSideValue = documentSideValue;

        public DocumentSideEnum DocumentSideValue { get; }
    }

    public class DocumentAccount
    {
        public DocumentAccount(string number) => this.Number = number;

        public string Number { get; }
    }

    public sealed class BillingPlanId : IEquatable<BillingPlanId>
    {
        private BillingPlanId(Guid id, int parentDocumentId, int recordDocumentId, int parentDocumentYearId)
        {
            this.Id = id;
            this.ParentDocumentId = parentDocumentId;
            this.RecordDocumentId = recordDocumentId;
            this.ParentDocumentYearId = parentDocumentYearId;
        }

        public Guid Id { get; }

        public int ParentDocumentId { get; }

        public int RecordDocumentId { get; }

        public int ParentDocumentYearId { get; }

        public bool IsBillingPlanWithEmptyCreationDocument => this.Id != Guid.Empty;

        public static BillingPlanId ForBillingPlanWithCreationDocumentOfValue(int creationDocumentId, int recordId, int documentYearId) =>
            new BillingPlanId(Guid.Empty, creationDocumentId, recordId, documentYearId);

        public static BillingPlanId ForBillingPlanWithEmptyCreationDocumentOfValueId(Guid id) => new BillingPlanId(id, 0, 0, 0);

        public bool Equals(BillingPlanId other) =>
            other != null && this.Id == other.Id && this.ParentDocumentId == other.ParentDocumentId &&
            this.RecordDocumentId == other.RecordDocumentId && this.ParentDocumentYearId == other.ParentDocumentYearId;

        public override bool Equals(object obj) => this.Equals(obj as BillingPlanId);

        public override int GetHashCode() => (this.Id, this.ParentDocumentId, this.RecordDocumentId, this.ParentDocumentYearId).GetHashCode();

        public override string ToString() =>
            this.IsBillingPlanWithEmptyCreationDocument ? this.Id.ToString() : $"{this.ParentDocumentYearId}/{this.ParentDocumentId}/{this.RecordDocumentId}";
    }

    /// <summary>The booked amount a plan spreads: a document record, or none for a BO plan.</summary>
    public class BillingPlanCreationDocument
    {
        public int DocumentId { get; private set; }

        public int RecordId { get; private set; }

        public int DocumentYearId { get; private set; }

        public Money Amount { get; private set; }

        public DocumentSide Side { get; private set; }

        public DocumentAccount Account { get; private set; }

        public DateTime Date { get; private set; }

        public string DocumentNumber { get; private set; }

        public bool IsEmptyCreationDocument { get; private set; }

        public static BillingPlanCreationDocument New(int documentId, int recordId, int documentYearId, Money amount,
            DocumentSide side, DocumentAccount account, DateTime date, string documentNumber, bool isEmptyCreationDocument) =>
            new BillingPlanCreationDocument
            {
                DocumentId = documentId,
                RecordId = recordId,
                DocumentYearId = documentYearId,
                Amount = amount,
                Side = side,
                Account = account,
                Date = date,
                DocumentNumber = documentNumber,
                IsEmptyCreationDocument = isEmptyCreationDocument
            };
    }

    /// <summary>An account that takes a share of each installment; the shares go by Value.</summary>
    public class BillingPlanInstallmentAccount
    {
        public string Account { get; set; }

        public decimal Value { get; set; }
    }

    /// <summary>An extra posting beside an installment: automatic ones take Percentage of it.</summary>
    public class AdditionalAccounting
    {
        public string Account { get; set; }

        public decimal Percentage { get; set; }

        public decimal Value { get; set; }

        public bool IsAutomatic { get; set; }
    }

    public class BillingPlanCreationCriteria
    {
        public int StartYear { get; set; }

        public int StartMonth { get; set; }

        public int NumberOfInstallments { get; set; }

        public BillingPlanRounding Rounding { get; set; }

        public List<BillingPlanInstallmentAccount> Accounts { get; set; } = new List<BillingPlanInstallmentAccount>();

        public List<AdditionalAccounting> AutomaticAdditionalAccountings { get; set; } = new List<AdditionalAccounting>();
    }

    public class BillingPlanInstallment
    {
        public DateTime Month { get; set; }

        public List<BillingPlanInstallmentAccount> Accounts { get; set; } = new List<BillingPlanInstallmentAccount>();

        public List<AdditionalAccounting> AdditionalAccountings { get; set; } = new List<AdditionalAccounting>();

        public bool IsBilled { get; set; }

        public int? BillingDocumentId { get; set; }

        public int? BillingDocumentYearId { get; set; }

        public decimal Value => this.Accounts.Sum(x => x.Value);

        /// <summary>
        /// Gives each account value x its share of the total. When the shares make up the whole
        /// total, the last account takes the cents the rounding leaves. Without a total the whole
        /// value stays on one row.
        /// </summary>
        public static List<BillingPlanInstallmentAccount> Split(decimal value, IList<BillingPlanInstallmentAccount> shares, decimal total)
        {
            if (total == 0 || shares.Count == 0)
            {
                return new List<BillingPlanInstallmentAccount> { new BillingPlanInstallmentAccount { Account = shares.FirstOrDefault()?.Account, Value = value } };
            }

            var result = shares.Select(x => new BillingPlanInstallmentAccount { Account = x.Account, Value = Math.Round(value * x.Value / total, 2) }).ToList();
            if (shares.Sum(x => x.Value) == total)
            {
                result[result.Count - 1].Value += value - result.Sum(x => x.Value);
            }

            return result;
        }

        internal BillingPlanInstallment Copy()
        {
            var copy = (BillingPlanInstallment)this.MemberwiseClone();
            copy.Accounts = this.Accounts.Select(x => new BillingPlanInstallmentAccount { Account = x.Account, Value = x.Value }).ToList();
            copy.AdditionalAccountings = this.AdditionalAccountings.Select(x => new AdditionalAccounting
            {
                Account = x.Account,
                Percentage = x.Percentage,
                Value = x.Value,
                IsAutomatic = x.IsAutomatic
            }).ToList();
            return copy;
        }
    }

    public class BillingPlan
    {
        public BillingPlanId BillingPlanId { get; private set; }

        public BillingPlanCreationDocument CreationDocument { get; private set; }

        public BillingPlanRounding Rounding { get; private set; }

        public List<BillingPlanInstallment> Installments { get; private set; } = new List<BillingPlanInstallment>();

        public List<BillingPlanCorrectionDocumentSnapshot> CorrectionDocuments { get; private set; } = new List<BillingPlanCorrectionDocumentSnapshot>();

        public bool IsConfirmed { get; set; }

        public BillingPlanDimensioningStatus DimensioningStatus { get; set; }

        /// <summary>
        /// Each account's value over the number of installments from the start month, even to the
        /// cent; the cents left go to the first or the last installment as the rounding says.
        /// Without accounts the document's whole amount is spread.
        /// </summary>
        public static BillingPlan Create(BillingPlanCreationDocument document, BillingPlanCreationCriteria criteria)
        {
            var plan = new BillingPlan
            {
                BillingPlanId = document.IsEmptyCreationDocument
                    ? BillingPlanId.ForBillingPlanWithEmptyCreationDocumentOfValueId(Guid.NewGuid())
                    : BillingPlanId.ForBillingPlanWithCreationDocumentOfValue(document.DocumentId, document.RecordId, document.DocumentYearId),
                CreationDocument = document,
                Rounding = criteria.Rounding
            };
            var start = new DateTime(criteria.StartYear, criteria.StartMonth, 1);
            var accounts = criteria.Accounts.Count > 0
                ? criteria.Accounts
                : new List<BillingPlanInstallmentAccount> { new BillingPlanInstallmentAccount { Value = document.Amount.Value } };
            var parts = accounts.Select(x => Spread(x.Value, criteria.NumberOfInstallments, criteria.Rounding)).ToList();
            for (int i = 0; i < criteria.NumberOfInstallments; i++)
            {
                var installment = new BillingPlanInstallment
                {
                    Month = start.AddMonths(i),
                    Accounts = accounts.Select((x, j) => new BillingPlanInstallmentAccount { Account = x.Account, Value = parts[j][i] }).ToList()
                };
                installment.AdditionalAccountings = criteria.AutomaticAdditionalAccountings.Select(x => new AdditionalAccounting
                {
                    Account = x.Account,
                    Percentage = x.Percentage,
                    Value = Math.Round(installment.Value * x.Percentage / 100, 2),
                    IsAutomatic = true
                }).ToList();
                plan.Installments.Add(installment);
            }

            return plan;
        }

        /// <summary>Even parts to the cent; the cents left go where the rounding says.</summary>
        public static List<decimal> Spread(decimal value, int count, BillingPlanRounding rounding)
        {
            var part = Math.Truncate(value / count * 100) / 100;
            var parts = Enumerable.Repeat(part, count).ToList();
            var first = rounding == BillingPlanRounding.MinIndex || rounding == BillingPlanRounding.MonthAfterSettlementCompletion;
            parts[first ? 0 : count - 1] += value - part * count;
            return parts;
        }

        /// <summary>
        /// Spreads the correction's value over the unbilled installments from its month on, split as
        /// each installment is; a record on the other side than the plan lowers the plan.
        /// </summary>
        public void AddCorrection(BillingPlanCorrectionDocumentSnapshot correction)
        {
            var month = new DateTime(correction.Month.Year, correction.Month.Month, 1);
            var targets = this.Installments.Where(x => !x.IsBilled && x.Month >= month).ToList();
            if (targets.Count == 0)
            {
                var accounts = this.Installments.LastOrDefault()?.Accounts ?? new List<BillingPlanInstallmentAccount>();
                var installment = new BillingPlanInstallment { Month = month, Accounts = BillingPlanInstallment.Split(0, accounts, 0) };
                this.Installments.Add(installment);
                this.Installments.Sort((x, y) => x.Month.CompareTo(y.Month));
                targets.Add(installment);
            }

            var parts = Spread(this.SignedValue(correction), targets.Count, this.Rounding);
            for (int i = 0; i < targets.Count; i++)
            {
                var split = BillingPlanInstallment.Split(parts[i], targets[i].Accounts, targets[i].Value);
                for (int j = 0; j < split.Count && j < targets[i].Accounts.Count; j++)
                {
                    targets[i].Accounts[j].Value += split[j].Value;
                }
            }

            this.CorrectionDocuments.Add(correction);
        }

        public decimal SignedValue(BillingPlanCorrectionDocumentSnapshot correction) =>
            correction.DocumentSide.DocumentSideValue == this.CreationDocument.Side.DocumentSideValue ? correction.Value : -correction.Value;

        public BillingPlan Copy()
        {
            var copy = (BillingPlan)this.MemberwiseClone();
            copy.Installments = this.Installments.Select(x => x.Copy()).ToList();
            copy.CorrectionDocuments = this.CorrectionDocuments.ToList();
            return copy;
        }
    }
}
