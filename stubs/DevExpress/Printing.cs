// Compile stand-in for the DevExpress printing and export types this module uses (DevExpress is not
// served here): a print link, export options and their enums. Nothing is printed, previewed or exported.
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Printing
{
    public enum TargetType { Text }

    public static class ExportSettings
    {
        public static readonly DependencyProperty TargetTypeProperty =
            DependencyProperty.RegisterAttached("TargetType", typeof(TargetType), typeof(ExportSettings));
    }

    public class PrintableControlLink
    {
        public PrintableControlLink(TreeListView control) { }

        public bool Landscape { get; set; }
        public VerticalContentSplitting VerticalContentSplitting { get; set; }
        public DataTemplate ReportHeaderTemplate { get; set; }

        public void ShowPrintPreviewDialog(Window owner) { }
        public void ExportToXlsx(string filePath) { }
    }
}

namespace DevExpress.XtraPrinting
{
    public enum VerticalContentSplitting { Smart }

    public enum TextExportMode { Value }

    public class XlsxExportOptions
    {
        public string SheetName { get; set; }
        public TextExportMode TextExportMode { get; set; }
    }
}
