using System;
using Sage.PL.FK.Api.BusinessLayer.Enums;

namespace Sage.PL.RMK.ApplicationLayer.DTOs
{
    /// <summary>
    /// What the plans grid shows. The Set methods return a changed copy and leave this one as it
    /// is.
    /// </summary>
    public class PreviewSettingsDto
    {
        public ShownBillingKind ShownBillingKind { get; set; }

        public bool DontShownFullyBilled { get; set; }

        public bool HaveInstallments { get; set; } = true;

        public bool DueInstallments { get; set; } = true;

        /// <summary>
        /// When set, only the month columns of this month are shown.
        /// </summary>
        public DateTime? Period { get; set; }

        public PreviewSettingsDto SetDueInstallments(bool dueInstallments)
        {
            var copy = (PreviewSettingsDto)this.MemberwiseClone();
            copy.DueInstallments = dueInstallments;
            return copy;
        }

        public PreviewSettingsDto SetHaveInstallments(bool haveInstallments)
        {
            var copy = (PreviewSettingsDto)this.MemberwiseClone();
            copy.HaveInstallments = haveInstallments;
            return copy;
        }
    }
}
