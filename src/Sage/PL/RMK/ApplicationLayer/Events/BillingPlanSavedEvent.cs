using Prism.Events;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;

namespace Sage.PL.RMK.ApplicationLayer.Events
{
    /// <summary>
    /// A plan, new or changed, was saved in the host, so the lists of records and plans are out of date.
    /// </summary>
    public class BillingPlanSavedEvent : PubSubEvent<BillingPlanId>
    {
    }
}
