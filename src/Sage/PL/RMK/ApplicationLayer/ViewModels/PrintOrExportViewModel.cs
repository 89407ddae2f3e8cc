/*
 * Holds the dialog's three choices as bindable properties and hands them out through Settings,
 * which builds a new PrintOrExportSettings on each read, so the caller gets the values at the
 * moment it reads. Range starts at the default value of ReportRangeType, and both flags start
 * false.
 */
using System.Collections.Generic;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.FK.Api.BusinessLayer.Enums;
using Sage.PL.RMK.ApplicationLayer.DTOs;

namespace Sage.PL.RMK.ApplicationLayer.ViewModels
{
    /// <summary>
    /// The print and export dialog: which rows, and how the export is written.
    /// </summary>
    public class PrintOrExportViewModel : ViewModelBase
    {
        private ReportRangeType range;
        private bool useAlternativeExport;
        private bool openFileAfterExport;

        /// <summary>
        /// Static labels shared by every instance; only these two ranges are offered.
        /// </summary>
        public static Dictionary<ReportRangeType, string> Ranges { get; } = new Dictionary<ReportRangeType, string>
        {
            { ReportRangeType.AllRows, "wszystkie wiersze" },
            { ReportRangeType.SelectedRows, "zaznaczone wiersze" }
        };

        public ReportRangeType Range
        {
            get => this.range;
            set => this.SetProperty(ref this.range, value);
        }

        public bool UseAlternativeExport
        {
            get => this.useAlternativeExport;
            set => this.SetProperty(ref this.useAlternativeExport, value);
        }

        public bool OpenFileAfterExport
        {
            get => this.openFileAfterExport;
            set => this.SetProperty(ref this.openFileAfterExport, value);
        }

        /// <summary>
        /// A new object on each read, so later edits in the dialog do not change a copy the caller
        /// already holds.
        /// </summary>
        public PrintOrExportSettings Settings => new PrintOrExportSettings
        {
            Range = this.Range,
            UseAlternativeExport = this.UseAlternativeExport,
            OpenFileAfterExport = this.OpenFileAfterExport
        };
    }
}
