// Compile stand-in for the DevExpress WPF grid types this module uses (DevExpress is not served here):
// GridControl, its columns, summaries, TableView/TreeListView, tree nodes, menu/hit info and event args.
// Properties hold their values, methods are empty or return a default; nothing is rendered, sorted,
// filtered, summed, printed or exported, and the events are raised by nobody here.
#pragma warning disable CS0067 // events are declared for handlers; the stand-in never raises them

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.TreeList;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Grid
{
    using P = DevExpress.StandInProperty;

    public enum ShowFilterPanelMode { Default, Never }

    public enum NewItemRowPosition { None, Top, Bottom }

    public enum ColumnFilterMode { Default, DisplayText }

    public enum MultiSelectMode { None, Row }

    [ContentProperty(nameof(Columns))]
    public class GridControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = P.Register<GridControl, object>(nameof(ItemsSource));
        public static readonly DependencyProperty SelectedItemProperty = P.Register<GridControl, object>(nameof(SelectedItem), twoWay: true);
        public static readonly DependencyProperty SelectedItemsProperty = P.Register<GridControl, IList>(nameof(SelectedItems));
        public static readonly DependencyProperty ColumnsSourceProperty = P.Register<GridControl, IEnumerable>(nameof(ColumnsSource));
        public static readonly DependencyProperty FilterCriteriaProperty = P.Register<GridControl, CriteriaOperator>(nameof(FilterCriteria));

        private GridDataViewBase view;

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public IList SelectedItems { get => (IList)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
        public IEnumerable ColumnsSource { get => (IEnumerable)GetValue(ColumnsSourceProperty); set => SetValue(ColumnsSourceProperty, value); }
        public CriteriaOperator FilterCriteria { get => (CriteriaOperator)GetValue(FilterCriteriaProperty); set => SetValue(FilterCriteriaProperty, value); }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridSummaryItemCollection TotalSummary { get; } = new GridSummaryItemCollection();
        public MultiSelectMode SelectionMode { get; set; }

        /// <summary>The view placed in the grid; it learns its grid through DataControl.</summary>
        public GridDataViewBase View
        {
            get => view;
            set
            {
                view = value;
                if (value != null) value.DataControl = this;
            }
        }

        public int VisibleRowCount { get; set; }
        public GridColumn CurrentColumn { get; set; }
        public IList VisibleItems { get; } = new List<object>();

        public event CurrentItemChangedEventHandler CurrentItemChanged;
        public event RoutedEventHandler FilterChanged;
        public event GridSelectionChangedEventHandler SelectionChanged;
        public event CustomSummaryEventHandler CustomSummary;

        /// <summary>
        /// Always null here, whereas DevExpress returns the value at the given row handle and
        /// field.
        /// </summary>
        public object GetCellValue(int rowHandle, string fieldName) => null;
        /// <summary>
        /// Always null here, unlike DevExpress, which returns the data object of the focused row.
        /// </summary>
        public object GetFocusedRow() => null;
        /// <summary>
        /// These do nothing here: no summary is recalculated and no row is selected or unselected,
        /// so SelectedItems changes only when it is set directly.
        /// </summary>
        public void UpdateTotalSummary() { }
        public void BeginSelection() { }
        public void EndSelection() { }
        public void UnselectAll() { }
        public void SelectItem(int rowHandle) { }
        public void UnselectItem(int rowHandle) { }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn GetColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
    }

    public class GridColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty HeaderProperty = P.Register<GridColumn, object>(nameof(Header));
        public static readonly DependencyProperty WidthProperty = P.Register<GridColumn, double>(nameof(Width), double.NaN);
        public static readonly DependencyProperty VisibleProperty = P.Register<GridColumn, bool>(nameof(Visible), true);
        public static readonly DependencyProperty ReadOnlyProperty = P.Register<GridColumn, bool>(nameof(ReadOnly));
        public static readonly DependencyProperty AllowEditingProperty = P.Register<GridColumn, bool>(nameof(AllowEditing), true);
        public static readonly DependencyProperty EditSettingsProperty = P.Register<GridColumn, BaseEditSettings>(nameof(EditSettings));
        public static readonly DependencyProperty CellStyleProperty = P.Register<GridColumn, Style>(nameof(CellStyle));
        public static readonly DependencyProperty PrintCellStyleProperty = P.Register<GridColumn, Style>(nameof(PrintCellStyle));
        public static readonly DependencyProperty CellTemplateProperty = P.Register<GridColumn, DataTemplate>(nameof(CellTemplate));

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public bool Visible { get => (bool)GetValue(VisibleProperty); set => SetValue(VisibleProperty, value); }
        public bool ReadOnly { get => (bool)GetValue(ReadOnlyProperty); set => SetValue(ReadOnlyProperty, value); }
        public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public BaseEditSettings EditSettings { get => (BaseEditSettings)GetValue(EditSettingsProperty); set => SetValue(EditSettingsProperty, value); }
        public Style CellStyle { get => (Style)GetValue(CellStyleProperty); set => SetValue(CellStyleProperty, value); }
        public Style PrintCellStyle { get => (Style)GetValue(PrintCellStyleProperty); set => SetValue(PrintCellStyleProperty, value); }
        public DataTemplate CellTemplate { get => (DataTemplate)GetValue(CellTemplateProperty); set => SetValue(CellTemplateProperty, value); }

        public string FieldName { get; set; }
        public string SortFieldName { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public ColumnFilterMode ColumnFilterMode { get; set; }
        public int VisibleIndex { get; set; }
        /// <summary>Plain CLR property, as XAML's Binding="{Binding …}" hands the binding itself over.</summary>
        public BindingBase Binding { get; set; }
    }

    public class GridSummaryItem
    {
        public string FieldName { get; set; }
        public SummaryItemType SummaryType { get; set; }
        public string DisplayFormat { get; set; }
        public object Tag { get; set; }
    }

    public class GridSummaryItemCollection : ObservableCollection<GridSummaryItem>
    {
        /// <summary>
        /// Empty here, whereas DevExpress batches the collection's changes between the two calls.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { }
    }

    /// <summary>Cell editor element of grid rows; only styled and bound here.</summary>
    public class LightweightCellEditor : Border
    {
    }

    /// <summary>Common base of TableView and TreeListView.</summary>
    public abstract class GridDataViewBase : Control
    {
        public static readonly DependencyProperty AllowEditingProperty = P.Register<GridDataViewBase, bool>(nameof(AllowEditing), true);
        public static readonly DependencyProperty ShowTotalSummaryProperty = P.Register<GridDataViewBase, bool>(nameof(ShowTotalSummary));

        public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public bool ShowTotalSummary { get => (bool)GetValue(ShowTotalSummaryProperty); set => SetValue(ShowTotalSummaryProperty, value); }
        public bool AutoWidth { get; set; }

        /// <summary>The grid whose View this is (set by GridControl.View).</summary>
        public GridControl DataControl { get; internal set; }
        public BaseEdit ActiveEditor { get; set; }
        public int FocusedRowHandle { get; set; }
        /// <summary>
        /// Filters by Visible and keeps the Columns order, whereas DevExpress orders the visible
        /// columns by their on-screen position.
        /// </summary>
        public IList<GridColumn> VisibleColumns => DataControl?.Columns.Where(c => c.Visible).ToList();

        /// <summary>
        /// Empty here, whereas DevExpress opens the editor of the focused cell.
        /// </summary>
        public void ShowEditor() { }
    }

    public class TableView : GridDataViewBase
    {
        public NewItemRowPosition NewItemRowPosition { get; set; }
        public GridControl Grid => DataControl;

        public event CellValueChangedEventHandler CellValueChanging;

        /// <summary>
        /// Empty here, whereas DevExpress posts the active editor's value into the data source.
        /// </summary>
        public void PostEditor() { }
    }

    public class TreeListView : GridDataViewBase
    {
        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public bool ShowCheckboxes { get; set; }
        public DataTemplateSelector DataRowTemplateSelector { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public ObservableCollection<BarButtonItem> RowCellMenuCustomizations { get; } = new ObservableCollection<BarButtonItem>();
        public GridSummaryItemCollection NodeSummary { get; } = new GridSummaryItemCollection();

        /// <summary>
        /// Holds only the nodes that code adds, whereas DevExpress builds the nodes from
        /// ItemsSource.
        /// </summary>
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
        public TreeListNode FocusedNode { get; set; }
        public object FocusedRow { get; set; }

        public bool PrintSelectedRowsOnly { get; set; }
        public bool PrintAllNodes { get; set; }
        public bool PrintAutoWidth { get; set; }

        public event TreeListCustomColumnSortEventHandler CustomColumnSort;
        public event TreeListCellValueChangedEventHandler CellValueChanging;
        public event TreeListNodeEventHandler NodeCollapsed;
        public event TreeListNodeEventHandler NodeExpanded;
        public event TreeListNodeEventHandler NodeCheckStateChanged;
        public event TreeListNodeChangedEventHandler NodeChanged;
        public event TreeListShowingEditorEventHandler ShowingEditor;
        public event RowDoubleClickEventHandler RowDoubleClick;
        public event TreeListCustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomRowAppearanceEventHandler CustomRowAppearance;
        public event TreeListCustomSummaryEventHandler CustomSummary;
        public event GridMenuEventHandler ShowGridMenu;
        public event CanSelectRowEventHandler CanSelectRow;

        /// <summary>
        /// These three do nothing here, whereas DevExpress expands, collapses or unchecks every
        /// node.
        /// </summary>
        public void ExpandAllNodes() { }
        public void CollapseAllNodes() { }
        public void UncheckAllNodes() { }
        /// <summary>
        /// These three lookups always give null here, whereas DevExpress finds the matching node.
        /// </summary>
        public TreeListNode GetNodeByKeyValue(object keyValue) => null;
        public TreeListNode GetNodeByRowHandle(int rowHandle) => null;
        public TreeListNode GetNodeByContent(object content) => null;
        /// <summary>
        /// Always empty here, even when nodes have IsChecked set.
        /// </summary>
        public IEnumerable<TreeListNode> GetVisibleCheckedNodes() => Enumerable.Empty<TreeListNode>();
        /// <summary>
        /// Null here, whereas DevExpress returns the computed summary of the node.
        /// </summary>
        public object GetNodeSummaryValue(TreeListNode node, GridSummaryItem item) => null;
        /// <summary>
        /// Gives a blank hit info (InRow false, RowHandle 0) wherever the element is, unlike
        /// DevExpress, which works out the row and column under it.
        /// </summary>
        public TreeListViewHitInfo CalcHitInfo(DependencyObject element) => new TreeListViewHitInfo();
        /// <summary>
        /// Writes no file here, whereas DevExpress exports the view to the given path.
        /// </summary>
        public void ExportToXlsx(string filePath, XlsxExportOptions options) { }
    }

    public class TreeListNode
    {
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
        public TreeListNode ParentNode { get; set; }
        public object Content { get; set; }
        public int RowHandle { get; set; }
        public bool IsExpanded { get; set; }
        public bool? IsChecked { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool HasChildren => Nodes.Count > 0;
        public bool HasVisibleChildren => Nodes.Any(n => n.IsVisible);

        /// <summary>
        /// Empty here, so the child nodes' IsExpanded stays as it is.
        /// </summary>
        public void ExpandAll() { }
    }

    /// <summary>Walks the given nodes depth-first; children of collapsed nodes only when visitAll is true.</summary>
    public class TreeListNodeIterator
    {
        private readonly List<TreeListNode> order = new List<TreeListNode>();
        private int index = -1;

        public TreeListNodeIterator(IEnumerable<TreeListNode> nodes, bool visibleOnly) => Add(nodes, visibleOnly);

        public TreeListNode Current => index >= 0 && index < order.Count ? order[index] : null;

        public bool MoveNext() => ++index < order.Count;

        private void Add(IEnumerable<TreeListNode> nodes, bool visibleOnly)
        {
            foreach (var node in nodes)
            {
                order.Add(node);
                if (!visibleOnly || node.IsExpanded) Add(node.Nodes, visibleOnly);
            }
        }
    }

    public class TreeListViewHitInfo
    {
        public bool InRow { get; set; }
        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
    }

    /// <summary>DataContext of row-cell menu items.</summary>
    public class GridCellMenuInfo
    {
        public GridDataViewBase View { get; set; }
        public GridControl DataControl { get; set; }
        public GridColumn Column { get; set; }
        public TreeListRowData Row { get; set; }
    }

    /// <summary>Base of DevExpress.Data.CustomSummaryEventArgs, so files that import only this namespace can name it.</summary>
    public class CustomSummaryEventArgs : EventArgs
    {
        public GridSummaryItem Item { get; set; }
        public object TotalValue { get; set; }
    }

    public class CurrentItemChangedEventArgs : EventArgs
    {
        public object OldItem { get; set; }
    }

    public class GridSelectionChangedEventArgs : EventArgs
    {
        public int ControllerRow { get; set; }
        public CollectionChangeAction Action { get; set; }
    }

    public class CanSelectRowEventArgs : EventArgs
    {
        public bool CanSelectRow { get; set; } = true;
    }

    public class GridMenuEventArgs : EventArgs
    {
        public object TargetElement { get; set; }
        public bool Handled { get; set; }
    }

    public class RowDoubleClickEventArgs : EventArgs
    {
        public TreeListViewHitInfo HitInfo { get; set; }
    }

    public class CellValueChangedEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public object Row { get; set; }
        public object Value { get; set; }
    }

    public class TreeListCellValueChangedEventArgs : CellValueChangedEventArgs
    {
    }

    public class TreeListNodeEventArgs : EventArgs
    {
        public TreeListNode Node { get; set; }
    }

    public class TreeListNodeChangedEventArgs : TreeListNodeEventArgs
    {
        public NodeChangeType ChangeType { get; set; }
    }

    public class TreeListShowingEditorEventArgs : EventArgs
    {
        public TreeListNode Node { get; set; }
        public bool Cancel { get; set; }
    }

    public class TreeListCustomColumnSortEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public TreeListNode Node1 { get; set; }
        public TreeListNode Node2 { get; set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public class TreeListCustomColumnDisplayTextEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public TreeListNode Node { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
    }

    public class TreeListCustomSummaryEventArgs : EventArgs
    {
        public bool IsTotalSummary { get; set; }
        public GridSummaryItem SummaryItem { get; set; }
        public CustomSummaryProcess SummaryProcess { get; set; }
        public object TotalValue { get; set; }
        public bool IsTotalValueReady { get; set; }
    }

    public delegate void CurrentItemChangedEventHandler(object sender, CurrentItemChangedEventArgs e);
    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);
    public delegate void CanSelectRowEventHandler(object sender, CanSelectRowEventArgs e);
    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);
    public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void TreeListCellValueChangedEventHandler(object sender, TreeListCellValueChangedEventArgs e);
    public delegate void TreeListNodeEventHandler(object sender, TreeListNodeEventArgs e);
    public delegate void TreeListNodeChangedEventHandler(object sender, TreeListNodeChangedEventArgs e);
    public delegate void TreeListShowingEditorEventHandler(object sender, TreeListShowingEditorEventArgs e);
    public delegate void TreeListCustomColumnSortEventHandler(object sender, TreeListCustomColumnSortEventArgs e);
    public delegate void TreeListCustomColumnDisplayTextEventHandler(object sender, TreeListCustomColumnDisplayTextEventArgs e);
    public delegate void TreeListCustomSummaryEventHandler(object sender, TreeListCustomSummaryEventArgs e);
}

namespace DevExpress.Xpf.Grid.TreeList
{
    /// <summary>Row data of a tree list row: the data item and its handle.</summary>
    public class TreeListRowData
    {
        public object Row { get; set; }
        public int RowHandle { get; set; }
    }
}

namespace DevExpress.Xpf.Core.ConditionalFormatting
{
    public class CustomRowAppearanceEventArgs : EventArgs
    {
        public object Result { get; set; }
        public object ConditionalValue { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomRowAppearanceEventHandler(object sender, CustomRowAppearanceEventArgs e);
}
