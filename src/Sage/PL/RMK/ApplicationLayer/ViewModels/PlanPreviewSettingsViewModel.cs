/*
 * Keeps editable copies of the grid settings in bindable fields and fills them from the given
 * settings through RestoreOriginalValues, so Period is already moved to its month's first day when
 * the dialog opens. CommitSettingsCommand builds a new PreviewSettingsDto from the current values
 * and stores it in Settings. RestoreOriginalValues copies the values back from originalSettings,
 * which the class never writes to. A caller reads Settings after the dialog closes; if nothing was
 * committed, it is still the object passed to the constructor.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.Enums;
using Sage.PL.RMK.ApplicationLayer.DTOs;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// The plans grid's settings dialog: edits a copy of the settings; the commit makes the new
    /// settings, Cancel puts the original values back.
    /// </summary>
    public class PlanPreviewSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Only RestoreOriginalValues reads this, and a commit does not replace it, so a restore
        /// after a commit brings back the constructor's values, not the committed ones.
        /// </summary>
        private readonly PreviewSettingsDto originalSettings;
        private ShownBillingKind shownBillingKind;
        private bool dontShownFullyBilled;
        private bool haveInstallments;
        private bool dueInstallments;
        private DateTime? period;

        public PlanPreviewSettingsViewModel(PreviewSettingsDto settings)
        {
            this.originalSettings = settings;
            this.Settings = settings;
            // This goes through the property setters, so each field starts equal to the given
            // settings and Period is truncated from the start.
            this.RestoreOriginalValues();
            this.CommitSettingsCommand = new DelegateCommand(this.CommitSettings);
        }

        /// <summary>
        /// Static labels for the kind selector, keyed by enum value and shared by every instance.
        /// </summary>
        public static Dictionary<ShownBillingKind, string> ShownBillingKinds { get; } = new Dictionary<ShownBillingKind, string>
        {
            { ShownBillingKind.All, "wszystkie" },
            { ShownBillingKind.Confirmed, "zatwierdzone" },
            { ShownBillingKind.Unconfirmed, "niezatwierdzone" }
        };

        public ShownBillingKind ShownBillingKind
        {
            get => this.shownBillingKind;
            set => this.SetProperty(ref this.shownBillingKind, value);
        }

        public bool DontShownFullyBilled
        {
            get => this.dontShownFullyBilled;
            set => this.SetProperty(ref this.dontShownFullyBilled, value);
        }

        public bool HaveInstallments
        {
            get => this.haveInstallments;
            set => this.SetProperty(ref this.haveInstallments, value);
        }

        public bool DueInstallments
        {
            get => this.dueInstallments;
            set => this.SetProperty(ref this.dueInstallments, value);
        }

        /// <summary>
        /// The first day of the chosen month, the date of that month's columns.
        /// </summary>
        public DateTime? Period
        {
            get => this.period;
            // A date on the 17th of a month at 14:30 is stored as the 1st of that month at
            // midnight; null stays null.
            set => this.SetProperty(ref this.period, value.HasValue ? new DateTime(value.Value.Year, value.Value.Month, 1) : (DateTime?)null);
        }

        /// <summary>
        /// The settings as last committed; the original ones until then.
        /// </summary>
        public PreviewSettingsDto Settings { get; private set; }

        public DelegateCommand CommitSettingsCommand { get; }

        public void RestoreOriginalValues()
        {
            // Each value is assigned through its property, so bound controls are notified and
            // Period is truncated.
            this.ShownBillingKind = this.originalSettings.ShownBillingKind;
            this.DontShownFullyBilled = this.originalSettings.DontShownFullyBilled;
            this.HaveInstallments = this.originalSettings.HaveInstallments;
            this.DueInstallments = this.originalSettings.DueInstallments;
            this.Period = this.originalSettings.Period;
        }

        /// <summary>
        /// A new object on each commit leaves the constructor's object and any earlier committed
        /// one unchanged.
        /// </summary>
        private void CommitSettings() => this.Settings = new PreviewSettingsDto
        {
            ShownBillingKind = this.ShownBillingKind,
            DontShownFullyBilled = this.DontShownFullyBilled,
            HaveInstallments = this.HaveInstallments,
            DueInstallments = this.DueInstallments,
            Period = this.Period
        };
    }
}
