using System.Resources;

namespace Sage.PL.RMK.ViewLayer.Resources
{
    /// <summary>
    /// The texts of BillingPlanDimensioningStatusResources.resx: one per dimensioning status, keyed
    /// by the status name.
    /// </summary>
    internal static class BillingPlanDimensioningStatusResources
    {
        internal static ResourceManager ResourceManager { get; } = new ResourceManager(
            "Sage.PL.RMK.ViewLayer.Resources.BillingPlanDimensioningStatusResources", typeof(BillingPlanDimensioningStatusResources).Assembly);
    }
}
