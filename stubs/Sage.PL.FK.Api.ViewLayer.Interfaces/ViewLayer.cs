// Stand-in for the host's FK view-layer API (Sage.PL.FK.Api.ViewLayer.*): the RMK UI commands and
// the grid helpers. The host is not served here; these are plain and never run on this machine.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Grid;

namespace Sage.PL.FK.Api.ViewLayer.Interfaces.Commands
{
    public static class RmkUICommands
    {
        public static RoutedUICommand CreateBillingPlan { get; } = new RoutedUICommand("Nowy plan", nameof(CreateBillingPlan), typeof(RmkUICommands));

        public static RoutedUICommand CreateBoBillingPlan { get; } = new RoutedUICommand("Nowy plan BO", nameof(CreateBoBillingPlan), typeof(RmkUICommands));
    }
}

namespace Sage.PL.FK.Api.ViewLayer.Helpers
{
    /// <summary>Keeps a grid's layout (here: its filter) under the view's name.</summary>
    public static class GridControlHelper
    {
        public static void SaveLayoutSettings(string name, GridControl grid, Action<string, string> saveLayout) =>
            saveLayout(name, grid.FilterCriteria?.ToString());

        public static void RestoreLayoutSettings(string name, GridControl grid, Func<string, string> restoreLayout)
        {
            var layout = restoreLayout(name);
            if (layout != null)
            {
                grid.FilterCriteria = CriteriaOperator.TryParse(layout);
            }
        }
    }

    public static class TreeListViewHelper
    {
        /// <summary>The nodes a user sees: visible ones, under expanded parents.</summary>
        public static IEnumerable<TreeListNode> GetVisibleNodes(TreeListView view) => GetVisibleNodes(view.Nodes);

        private static IEnumerable<TreeListNode> GetVisibleNodes(IEnumerable<TreeListNode> nodes)
        {
            foreach (var node in nodes)
            {
                if (!node.IsVisible)
                {
                    continue;
                }

                yield return node;
                if (node.IsExpanded)
                {
                    foreach (var child in GetVisibleNodes(node.Nodes))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
