/*
 * Decides whether a grid context-menu item applies. The bound value is a GridCellMenuInfo for the
 * clicked row, and the parameter names a PlansGridMenuItemType member. Checks run in order and the
 * first match returns true; a matching name whose condition fails falls through to false. Null
 * inputs, a row that is not a BillingPlanRecord, or a grid without a selection list give null.
 * Selection items look at all selected records; Preview, Edit and Document look only at the
 * clicked row; Hide and Show look at column visibility; and the expand items look at the tree's
 * nodes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using DevExpress.Xpf.Grid;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.Entities.RMK;
using Sage.PL.RMK.ViewLayer.Menu;
using Sage.PL.RMK.ViewLayer.Views;

namespace Sage.PL.RMK.ViewLayer.Converters
{
    public class PreviewGridMenuPositionsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null) return null;

            var menuInfo = value as GridCellMenuInfo;
            if (menuInfo?.Row?.Row is not BillingPlanRecord billingPlan) return null;

            var grid = menuInfo.DataControl as GridControl;
            var treeListView = menuInfo.View as TreeListView;
            // Every selected item is cast to BillingPlanRecord, so the selection-based checks
            // count each selected plan, not only the clicked row.
            var selectedBillingPlans = grid?.SelectedItems?.Cast<BillingPlanRecord>().ToList();

            if (selectedBillingPlans == null) return null;

            if (parameter.ToString() == nameof(PlansGridMenuItemType.Bill) &&
                selectedBillingPlans.Any(x => x.IsConfirmed == true))
                return true;

            if (parameter.ToString() == nameof(PlansGridMenuItemType.Unlock) &&
                selectedBillingPlans.Any(x => x.IsConfirmed == true))
                return true;

            // All on an empty selection is true, so Dimension applies when nothing is selected.
            if (parameter.ToString() == nameof(PlansGridMenuItemType.Dimension) &&
                selectedBillingPlans.All(x => x.IsConfirmed == true))
                return true;

            if (parameter.ToString() == nameof(PlansGridMenuItemType.Confirm) &&
                selectedBillingPlans.Any(x => x.IsConfirmed == false))
                return true;

            if (parameter.ToString() == nameof(PlansGridMenuItemType.Preview) && billingPlan.IsConfirmed == true)
                return true;

            if (parameter.ToString() == nameof(PlansGridMenuItemType.Edit) && billingPlan.IsConfirmed == false)
                return true;

            if (parameter.ToString() == nameof(PlansGridMenuItemType.Delete) &&
                selectedBillingPlans.Any(x => x.IsConfirmed == false))
                return true;

            // The first DueGridColumn in ColumnsSource decides: Hide applies while it is visible,
            // and Show, further below, applies while it is hidden or absent.
            if (parameter.ToString() == nameof(PlansGridMenuItemType.HideDue))
            {
                var dueColumn = grid.ColumnsSource
                    .Cast<object>()
                    .OfType<DueGridColumn>().FirstOrDefault();

                if (dueColumn is { Visible: true })
                    return true;

                return false;
            }

            if (parameter.ToString() == nameof(PlansGridMenuItemType.HideHave))
            {
                var haveColumn = grid.ColumnsSource
                    .Cast<object>()
                    .OfType<HaveGridColumn>().FirstOrDefault();

                if (haveColumn is { Visible: true })
                    return true;

                return false;
            }

            if (parameter.ToString() == nameof(PlansGridMenuItemType.ShowHave))
            {
                var haveColumn = grid.ColumnsSource
                    .Cast<object>()
                    .OfType<HaveGridColumn>().FirstOrDefault();

                if (haveColumn is { Visible: true })
                    return false;

                return true;
            }

            if (parameter.ToString() == nameof(PlansGridMenuItemType.ShowDue))
            {
                var dueColumn = grid.ColumnsSource
                    .Cast<object>()
                    .OfType<DueGridColumn>().FirstOrDefault();

                if (dueColumn is { Visible: true })
                    return false;

                return true;
            }

            // Document applies only when the clicked plan has an Id.
            if (parameter.ToString() == nameof(PlansGridMenuItemType.Document) && billingPlan.Id != null)
                return true;

            // ExpandBranch uses the view's focused node, not the clicked row; it applies when that
            // node or a descendant with children is collapsed.
            if (parameter.ToString() == nameof(PlansGridMenuItemType.ExpandBranch) &&
                AnyNodeHasState(treeListView.FocusedNode, false))
                return true;

            if (parameter.ToString() == nameof(PlansGridMenuItemType.ExpandAll) &&
                treeListView.Nodes.Any(x => AnyNodeHasState(x, false))) return true;

            if (parameter.ToString() == nameof(PlansGridMenuItemType.CollapseAll) &&
                treeListView.Nodes.Any(x => AnyNodeHasState(x, true))) return true;

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Menu visibility is one-way, so writing back is rejected.
            throw new NotSupportedException();
        }

        /// <summary>
        /// True if this node or any descendant that has children has IsExpanded equal to isExpanded; leaves
        /// never count.
        /// </summary>
        private bool AnyNodeHasState(TreeListNode node, bool isExpanded)
        {
            // For isExpanded false, an expanded root with a collapsed child that has its own
            // children returns true one level down; a root whose children are all leaves returns
            // false.
            if (!node.HasChildren) return false;
            if (node.IsExpanded == isExpanded) return true;

            return node.Nodes.Any(x => AnyNodeHasState(x, isExpanded));
        }
    }
}
