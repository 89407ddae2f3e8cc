/*
 * Lets Tab leave a DevExpress GridControl instead of cycling inside it. While attached, the
 * behavior subscribes to the grid's PreviewKeyDown, and it unsubscribes on detach. The handler
 * passes focus onward through MoveFocusHelper when the grid has no visible rows or the current
 * cell is the last visible column of the last visible row. It then marks the key handled so the
 * grid does not also act on it.
 */
using System.Linq;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace Sage.PL.RMK.ViewLayer.Behaviors
{
    public class GridTabOutBehavior : Behavior<GridControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            // PreviewKeyDown tunnels, so this check runs before the grid's own Tab navigation
            // moves to another cell.
            AssociatedObject.PreviewKeyDown += GridControlOnPreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewKeyDown -= GridControlOnPreviewKeyDown;
        }

        private void GridControlOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shift+Tab is left to the grid, which moves back to the previous cell.
            if (e.Key != Key.Tab || e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift)) return;
            
            if (sender is not GridControl gridControl) return;

            var currentView = gridControl.View;

            if (gridControl.VisibleRowCount == 0)
            {
                MoveFocusHelper.MoveFocus(gridControl, false);
                e.Handled = true;
            }

            // Only the last visible row goes on from here: with 5 visible rows, FocusedRowHandle 4
            // gives 4 + 1 == 5.
            if (gridControl.VisibleRowCount != currentView.FocusedRowHandle + 1) return;

            var currentColumn = gridControl.CurrentColumn;

            var lastTreeListColumn = currentView is TreeListView treeListView ? treeListView.VisibleColumns?.Last() : null;

            // A TreeListView is compared against its last visible column, otherwise a TableView
            // is; any other view type gives null for both, so a non-null current column returns
            // here.
            if (currentColumn != lastTreeListColumn)
            {
                var lastTableColumn = currentView is TableView tableView ? tableView.VisibleColumns?.Last() : null;

                if (currentColumn != lastTableColumn)
                    return;
            }

            MoveFocusHelper.MoveFocus(gridControl, false);
            e.Handled = true;
        }
    }
}
