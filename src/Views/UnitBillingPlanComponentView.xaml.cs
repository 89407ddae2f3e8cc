/*
 * Code-behind for a tree list of billing plan installments with nested accounting grids. It blocks
 * editing of period nodes and billed installment rows. It posts nested grid edits at once so
 * totals recompute. It moves tree focus and selection to the row whose embedded panel gained
 * focus, and expands a parent when a child node is added. The tree list receives focus when the
 * control loads.
 */
using DevExpress.Data.TreeList;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using Sage.PL.RMK.ApplicationLayer.ViewModels.BillingPlanInstallmentPeriodViewModels;
using System;
using System.Windows;
using UserControl = System.Windows.Controls.UserControl;

namespace Sage.PL.RMK.ViewLayer.Views;

/// <summary>
/// Interaction logic for UnitBillingPlanComponentView.xaml
/// </summary>
public partial class UnitBillingPlanComponentView : UserControl
{
    public UnitBillingPlanComponentView()
    {
        InitializeComponent();
    }

    private void TreeListView_ShowingEditor(object sender, TreeListShowingEditorEventArgs e)
    {
        if (e.Node.Content is Period)
        {
            e.Cancel = true;
        }

        // An installment period becomes read-only once billed, while unbilled ones stay editable.
        if (e.Node.Content is BillingPlanInstallmentPeriod row && row.IsBilled)
        {
            e.Cancel = true;
        }
    }

    private void OnDemandAccoutingGrid_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
    {
        var tableView = sender as TableView;

        // Posting first writes the in-progress value into the row, so the total summary
        // recalculated next includes it.
        tableView.PostEditor();

        tableView.Grid.UpdateTotalSummary();
    }

    private void AutomaticAccoutingGrid_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
    {
        var tableView = sender as TableView;

        tableView.PostEditor();

        tableView.Grid.UpdateTotalSummary();
    }

    #region DemandGrid get row focus

    private void DemandGridStackPanel_OnGotFocus(object sender, RoutedEventArgs e)
    {
        // If the panel's DataContext is not tree row data, or the sender is not a StackPanel, the
        // handle is null and nothing changes.
        var rowData = (sender as System.Windows.Controls.StackPanel)?.DataContext as TreeListRowData;
        var rowHandle = rowData?.RowHandle;

        if (rowHandle == null)
        {
            return;
        }

        // Moves the outer tree's focus to the row holding the nested grid. SelectedItem is
        // reassigned only when it differs.
        InstallmentsGrid.View.FocusedRowHandle = rowHandle.Value;

        if (InstallmentsGrid.SelectedItem != rowData.Row)
        {
            InstallmentsGrid.SelectedItem = rowData.Row;
        }
    }

    #endregion

    #region AutomaticGrid get row focus

    private void AutomaticGridStackPanel_OnGotFocus(object sender, RoutedEventArgs e)
    {
        var rowData = (sender as System.Windows.Controls.StackPanel)?.DataContext as TreeListRowData;
        var rowHandle = rowData?.RowHandle;

        if (rowHandle == null)
        {
            return;
        }

        InstallmentsGrid.View.FocusedRowHandle = rowHandle.Value;

        if (InstallmentsGrid.SelectedItem != rowData.Row)
        {
            InstallmentsGrid.SelectedItem = rowData.Row;
        }
    }

    #endregion

    #region TreeList

    private void TreeListView_CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
    {
        // Uses the appearance computed by conditional formatting as the row result and marks the
        // event handled.
        e.Result = e.ConditionalValue;
        e.Handled = true;
    }

    private void InstallmentsGridTreeListView_OnNodeChanged(object sender, TreeListNodeChangedEventArgs e)
    {
        if (e.ChangeType == NodeChangeType.Add)
        {
            // Expansion is queued on the dispatcher so it runs after the add completes. A node
            // without a parent is left unchanged.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.Node.ParentNode != null) e.Node.ParentNode.IsExpanded = true;
            }));
        }
    }

    #endregion

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        InstallmentsGrid.Focus();
    }
}
