using DevExpress.Xpf.Grid;
using Sage.PL.RMK.ApplicationLayer.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Common.Controls;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel.BillingPlanCorrectionDocument;
using Sage.PL.FK.Api.ViewLayer.Helpers;
using static System.Windows.Window;

namespace Sage.PL.RMK.ViewLayer.Views;

/// <summary>
/// Interaction logic for PlanCorrectionView.xaml
/// </summary>
public partial class PlanCorrectionView : UserControl, IDisposable, ICustomZoomAreas
{
    #region Fields

    /// <summary>
    /// Cleared in Dispose, so any handler that runs after disposal would hit a null reference here.
    /// </summary>
    private PlanCorrectionViewModel viewModel;

    #endregion

    #region Properties

    /// <summary>
    /// Built fresh on each read from the current SelectedEntry; read it only after the dialog
    /// returns true, because the grid's two-way SelectedItem binding keeps changing the entry, and
    /// reading with no row selected fails on the null entry.
    /// </summary>
    public BillingPlanCorrectionDocumentSnapshot Snapshot =>
        new()
        {
            RecordId = viewModel.SelectedEntry.Id,
            Account = viewModel.SelectedEntry.ParentAccountNumber,
            Description = viewModel.SelectedEntry.DocumentNumber,
            DocumentSide = viewModel.SelectedEntry.Side,
            ParentDocumentId = viewModel.SelectedEntry.DocumentId,
            DocumentRecordId = viewModel.SelectedEntry.RecordId,
            DocumentYearId = viewModel.SelectedEntry.DocumentYearId,
            Month = viewModel.SelectedEntry.DocumentDate,
            Value = viewModel.SelectedEntry.Amount.Value

        };

    #endregion

    #region Constructors

    public PlanCorrectionView(PlanCorrectionViewModel viewModel)
    {
        InitializeComponent();

        this.viewModel = viewModel;

        DataContext = viewModel;

        // Window sizing and layout restore wait for Loaded, since the host window is reached
        // through the visual tree and is only there once the control sits in it.
        Loaded += OnLoaded;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Saves view layout to user settings
    /// </summary>
    private void SaveLayoutSettings()
    {
        GridControlHelper.SaveLayoutSettings(this.GetType().Name, PlanCorrectionGrid, viewModel.SaveDefaultLayoutSettings);
    }

    /// <summary>
    /// Restores view layout from user settings
    /// </summary>
    private void RestoreLayoutSettings()
    {
        GridControlHelper.RestoreLayoutSettings(GetType().Name, PlanCorrectionGrid, viewModel.RestoreLastUsedLayoutSettings);
    }

    /// <summary>
    /// Handle Loaded Event of PlanCorrectionView User Control
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Unsubscribed at once so the size and layout restore run only on the first load, even if
        // the control is loaded again.
        Loaded -= OnLoaded;

        var host = GetWindow(this);

        // Fixes both the start size and the minimum size at 780 by 500, so the user can enlarge
        // the window but never shrink it below the grid's working area.
        host.Height = 500D;
        host.Width = 780D;
        host.MinHeight = 500D;
        host.MinWidth = 780D;

        RestoreLayoutSettings();
    }

    /// <summary>
    /// Handle CancelButton Click Event of PlanCorrectionView User Control
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        Window host = GetWindow(this);

        host.DialogResult = false;
    }

    /// <summary>
    /// Handle OkButton Click Event of PlanCorrectionView User Control
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        Window host = GetWindow(this);

        host.DialogResult = true;
    }

    /// <summary>
    /// Handle Grid Row Double Click Event of PlanCorrectionView User Control
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TreeListView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
    {
        // Only a double click on a real cell of a row closes the dialog; clicks on headers or
        // empty space, or on an entry whose Id is 0, are ignored.
        if (e.HitInfo.InRow && e.HitInfo.Column != null && viewModel.SelectedEntry.Id != 0)
        {
            Window host = GetWindow(this);

            host.DialogResult = true;
        }
    }

    /// <summary>
    /// Initialize PlanCorrectionView User Control
    /// </summary>
    /// <param name="documentPosition"></param>
    /// <param name="recordId"></param>
    public void InitializeView(BillingPlan currentBillingPlan, System.Collections.Generic.IEnumerable<int> documentPosition, int recordId)
    {
        viewModel.InitializeViewModel(currentBillingPlan, documentPosition, recordId);
    }

    /// <summary>
    /// IDispose implementation
    /// </summary>
    public void Dispose()
    {
        // The layout is saved before the view model is disposed and cleared, because the save
        // callback passed in comes from the view model.
        SaveLayoutSettings();
        viewModel.Dispose();
        viewModel = null;

        DataContext = null;
    }

    #endregion
}
