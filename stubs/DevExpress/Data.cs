// Compile stand-in for the DevExpress data-layer types this module uses (DevExpress is not served here):
// summary and sort enums, the grid's custom-summary event args, filter criteria text, tree node change kinds.
// Nothing is computed, parsed or filtered.
namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Custom }

    public enum CustomSummaryProcess { Start, Finalize }

    public enum ColumnSortOrder { None, Ascending }

    public enum ColumnSortMode { Default, Custom }

    /// <summary>Args of GridControl.CustomSummary. Item and TotalValue come from the base in
    /// DevExpress.Xpf.Grid, so handlers written against either namespace fit the event.</summary>
    public class CustomSummaryEventArgs : DevExpress.Xpf.Grid.CustomSummaryEventArgs
    {
    }

    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);
}

namespace DevExpress.Data.Filtering
{
    /// <summary>Holds the criteria text it was parsed from; ToString gives it back.</summary>
    public class CriteriaOperator
    {
        private readonly string text;

        private CriteriaOperator(string text) => this.text = text;

        /// <summary>Empty text means no criteria (null); nothing is validated.</summary>
        public static CriteriaOperator TryParse(string criteria) =>
            string.IsNullOrWhiteSpace(criteria) ? null : new CriteriaOperator(criteria);

        public override string ToString() => text;
    }
}

namespace DevExpress.Data.TreeList
{
    public enum NodeChangeType { Add }
}
