using System.Collections.Generic;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;

namespace Sage.PL.RMK.ApplicationLayer.Interfaces
{
    /// <summary>
    /// Licence and permission checks of plan dimensioning, and the dimensioning dialog.
    /// </summary>
    public interface IBillingPlanDimensioningUIService
    {
        bool VerifyLicence();

        bool VerfiyPermision();

        void ShowDimensioningDialog(List<BillingPlanId> billingPlanIds, object owner = null);
    }
}
