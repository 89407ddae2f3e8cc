// Stand-in for the host's RMK entities (Sage.PL.FK.Api.BusinessLayer.Entities.RMK): rows the host
// hands to the module. The host is not served here.
using System;
using System.Collections.Generic;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;

namespace Sage.PL.FK.Api.BusinessLayer.Entities.RMK
{
    /// <summary>An account of the chart with its RMK flags.</summary>
    public class RmkAccount
    {
        public string Number { get; set; }

        public string Name { get; set; }

        public string ParentNumber { get; set; }

        /// <summary>Set by the user: plans may be created on the account.</summary>
        public bool CanCreate { get; set; }

        /// <summary>From the host: plans are being created on the account.</summary>
        public bool IsCreating { get; set; }
    }

    /// <summary>
    /// A record booked on an account; the module also uses it for account rows, whose Id is 0.
    /// </summary>
    public class DocumentRecord
    {
        public int Id { get; set; }

        public int DocumentId { get; set; }

        public int RecordId { get; set; }

        public int DocumentYearId { get; set; }

        public string AccountFullNumber { get; set; }

        public string ParentAccountNumber { get; set; }

        public decimal? Amount { get; set; }

        public DocumentSide Side { get; set; }

        public DateTime DocumentDate { get; set; }

        public string DocumentNumber { get; set; }
    }

    public class BillingInstallmentCost
    {
        public decimal Cost { get; set; }

        public bool IsBilled { get; set; }

        public int? BillingDocumentId { get; set; }

        public int? BillingDocumentYearId { get; set; }
    }

    /// <summary>
    /// A row of the plans grid: a plan, or an account above plans (AccountNumber set). The indexer
    /// gives a month's cost by the name of its AdditionalFieldsDefinition, else the property of that
    /// name.
    /// </summary>
    public class BillingPlanRecord
    {
        public Dictionary<string, BillingInstallmentCost> Costs { get; } = new Dictionary<string, BillingInstallmentCost>();

        public object this[string fieldName] =>
            this.Costs.TryGetValue(fieldName, out var cost) ? cost : this.GetType().GetProperty(fieldName)?.GetValue(this);

        public string Id { get; set; }

        public int? DocumentId { get; set; }

        public int? RecordId { get; set; }

        public int? DocumentYearId { get; set; }

        public string Account { get; set; }

        public string AccountNumber { get; set; }

        public string ParentAccountNumber { get; set; }

        public string DocumentName { get; set; }

        public DateTime? DocumentDate { get; set; }

        public DocumentSide Side { get; set; }

        public decimal? Amount { get; set; }

        public decimal? Correction { get; set; }

        public decimal? HaveBO { get; set; }

        public decimal? DueBO { get; set; }

        public decimal? HaveBZ { get; set; }

        public decimal? DueBZ { get; set; }

        public decimal? PlanHaveBZ { get; set; }

        public decimal? PlanDueBZ { get; set; }

        public bool? IsConfirmed { get; set; }

        public bool? IsBilled { get; set; }

        public DateTime FirstMonth { get; set; }

        public DateTime? FirstUnbilledMonth { get; set; }

        public BillingPlanDimensioningStatus DimensioningStatus { get; set; }
    }
}
