using Sage.PL.FK.Api.BusinessLayer.Enums;

namespace Sage.PL.RMK.ApplicationLayer.DTOs
{
    /// <summary>
    /// The rows to print or export, and how the export is written.
    /// </summary>
    public class PrintOrExportSettings
    {
        public ReportRangeType Range { get; set; }

        public bool UseAlternativeExport { get; set; }

        public bool OpenFileAfterExport { get; set; }
    }
}
