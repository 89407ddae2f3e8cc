/*
 * Replaces the tree list's sorting of the Account and FormattedAccount columns. While attached, it
 * handles CustomColumnSort: nodes that have children are compared by their leading account number,
 * and leaf nodes by ordinal text. Any other column, or a null or empty value, is left to the
 * default sort because Handled stays false.
 */
using System.Text.RegularExpressions;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;

namespace Sage.PL.RMK.ViewLayer.Behaviors
{
    public class TreeListViewWithAccountColumnSortingBehavior : Behavior<TreeListView>
    {
        /// <summary>
        /// Captures the digits before the first colon, with spaces allowed around them: " 202 :
        /// name" yields 202.
        /// </summary>
        private static readonly Regex AccountNumberRegex =
            new(@"^\s*(?<account_number>\d+)\s*:", RegexOptions.Compiled);

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.CustomColumnSort += OnCustomColumnSort;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.CustomColumnSort -= OnCustomColumnSort;
        }

        private static void OnCustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
        {
            if (e.Column == null || (e.Column.FieldName != "Account" && e.Column.FieldName != "FormattedAccount"))
                return;

            var value1 = e.Value1?.ToString();
            var value2 = e.Value2?.ToString();

            if (string.IsNullOrEmpty(value1) || string.IsNullOrEmpty(value2))
                return;

            // Numeric order puts "9: a" before "10: b", where ordinal text would put "10" first;
            // it applies when either node has children.
            if (e.Node1.HasChildren || e.Node2.HasChildren)
            {
                int accountNumber1 = ParseAccountNumber(value1);
                int accountNumber2 = ParseAccountNumber(value2);
                e.Result = accountNumber1.CompareTo(accountNumber2);
            }
            else
            {
                e.Result = string.Compare(value1, value2, System.StringComparison.Ordinal);
            }

            e.Handled = true;
        }

        private static int ParseAccountNumber(string s)
        {
            Match match = AccountNumberRegex.Match(s);
            if (!match.Success) return 0; // fallback, np. jeśli nie ma dwukropka lub numeru

            // Digit runs beyond int range fail TryParse and also give 0, so they sort together
            // with unparsable values.
            if (!int.TryParse(match.Groups["account_number"]?.Value, out var accountNumber)) return 0;

            return accountNumber;
        }
    }
}
