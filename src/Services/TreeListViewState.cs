/*
 * Saves and restores which nodes of a DevExpress TreeListView are expanded and checked, keyed by
 * each node's KeyFieldName cell value rather than by the node object. SaveState walks every node
 * and records the keys. LoadState collapses and unchecks the whole tree, then re-expands and
 * re-checks the nodes it can still find by key, so the state can be applied after the tree is
 * rebuilt. A TreeList must be assigned before either call, and assigning one discards the saved
 * keys.
 */
using Sage.PL.FK.Api.BusinessLayer;
using System.Collections;
using DevExpress.Data.TreeList;
using DevExpress.Xpf.Grid;

namespace Sage.PL.RMK.ViewLayer.Services
{
    public class TreeListViewState
    {
        private ArrayList expanded;
        private ArrayList @checked;
        private TreeListView treeList;
        public TreeListViewState()
            : this(null)
        {
        }
        public TreeListViewState(TreeListView treeList)
        {
            this.treeList = treeList;
            this.expanded = new ArrayList();
            this.@checked = new ArrayList();
        }
        public void Clear()
        {
            expanded.Clear();
            @checked.Clear();
        }
        private ArrayList GetExpanded()
        {
            ArrayList result = new ArrayList();
            // Null nodes count as not expanded, and each key is read from the grid cell at the
            // node's row handle.
            TreeListNodeIterator iterator = new TreeListNodeIterator(TreeList.Nodes, false);
            while (iterator.MoveNext())
                if (iterator.Current?.IsExpanded ?? false)
                    result.Add(Grid.GetCellValue(iterator.Current.RowHandle, TreeList.KeyFieldName));
            return result;
        }
        private ArrayList GetChecked()
        {
            ArrayList result = new ArrayList();
            // Checked nodes are collected over the whole tree as well.
            TreeListNodeIterator iterator = new TreeListNodeIterator(TreeList.Nodes, false);
            while (iterator.MoveNext())
                if (iterator.Current?.IsChecked ?? false)
                    result.Add(Grid.GetCellValue(iterator.Current.RowHandle, TreeList.KeyFieldName));
            return result;
        }
        public void LoadState()
        {
            // Resetting first makes the result match the saved keys exactly, and keys no longer
            // present in the tree are skipped.
            TreeList.CollapseAllNodes();
            TreeList.UncheckAllNodes();
            foreach (object expandedValue in expanded)
            {
                TreeListNode node = TreeList.GetNodeByKeyValue(expandedValue);
                if (node != null)
                    node.IsExpanded = true;
            }
            foreach (object checkedValue in @checked)
            {
                TreeListNode node = TreeList.GetNodeByKeyValue(checkedValue);
                if (node != null)
                    node.IsChecked = true;
            }
        }
        public void SaveState()
        {
            expanded = GetExpanded();
            @checked = GetChecked();
        }

        public TreeListView TreeList
        {
            get { return treeList; }
            set
            {
                treeList = value;
                // Saved keys belong to the previous tree, so they are discarded on every
                // assignment, even when the same view is assigned again.
                Clear();
            }
        }
        /// <summary>
        /// This is null when no TreeList is set, and the cast requires the view's DataControl to be
        /// a GridControl.
        /// </summary>
        public GridControl Grid { get { return TreeList != null ? (GridControl)TreeList.DataControl : null; } }
    }
}
