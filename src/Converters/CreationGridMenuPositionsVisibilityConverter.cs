using DevExpress.Xpf.Grid;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Sage.PL.RMK.ViewLayer.Converters
{
    /// <summary>
    /// Tells each tree context menu item whether it should be visible, based on the parameter
    /// passed in: ExpandBranch, ExpandAll or CollapseAll.
    /// </summary>
    public class CreationGridMenuPositionsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                // Any parameter other than the three known names gives false.
                return null; // Potencjalny błąd konwertera. WPF próbuje się po niego odwołać gdy nie ma otwartego żadnego planu
            }
            // Throws if the value is not a GridCellMenuInfo whose view is a TreeListView.
            TreeListView treeListView = (value as GridCellMenuInfo).View as TreeListView;

            // ExpandBranch throws when no node has focus.
            if (parameter.ToString() == "ExpandBranch" && AnyNodeHasState(treeListView.FocusedNode, false))
            {
                return true;
            }
            if (parameter.ToString() == "ExpandAll" && treeListView.Nodes.Any(x => AnyNodeHasState(x, false)))
            {
                return true;
            }
            if (parameter.ToString() == "CollapseAll" && treeListView.Nodes.Any(x => AnyNodeHasState(x, true)))
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// True if this node or any descendant has children and has IsExpanded equal to isExpanded; leaf
        /// nodes never count.
        /// </summary>
        private bool AnyNodeHasState(TreeListNode node, bool isExpanded)
        {
            if (node.HasChildren == false)
            {
                return false;
            }
            if (node.IsExpanded == isExpanded)
            {
                return true;
            }
            return node.Nodes.Any(x => AnyNodeHasState(x, isExpanded) == true);
        }
    }
}
