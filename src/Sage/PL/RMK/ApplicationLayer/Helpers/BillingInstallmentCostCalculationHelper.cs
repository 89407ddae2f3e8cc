using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;

namespace Sage.PL.RMK.ApplicationLayer.Helpers
{
    public static class BillingInstallmentCostCalculationHelper
    {
        /// <summary>
        /// Sums the month's costs of the rows; a row without a cost under that name counts as zero.
        /// </summary>
        public static decimal SumCosts(IEnumerable<BillingPlanRecord> records, string fieldName) =>
            records.Sum(x => (x[fieldName] as BillingInstallmentCost)?.Cost ?? 0m);

        /// <summary>
        /// A plan row with a creation document is identified by the document, a plan row without
        /// one by the GUID form of its Id.
        /// </summary>
        public static BillingPlanId GetBillingPlanId(this BillingPlanRecord record) =>
            record.DocumentId != null
                ? BillingPlanId.ForBillingPlanWithCreationDocumentOfValue(record.DocumentId.Value, record.RecordId.Value, record.DocumentYearId.Value)
                : BillingPlanId.ForBillingPlanWithEmptyCreationDocumentOfValueId(new Guid(record.Id));
    }
}
