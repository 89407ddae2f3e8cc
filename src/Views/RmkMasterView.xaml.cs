/*
 * Master view that binds to the view model passed to its constructor. On disposal it disposes
 * whatever is shown in its creation and preview containers, then the view model, guarded so this
 * happens only once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sage.PL.Common.Controls;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ViewLayer.Views;

public partial class RmkMasterView : UserControl, IDisposable, ICustomZoomAreas
{
    #region Fields

    private readonly RmkMasterViewModel viewModel;

    /// <summary>
    /// Set at the end of Dispose(bool), so any later Dispose call does nothing.
    /// </summary>
    private bool disposedValue;

    #endregion

    #region Constructors

    public RmkMasterView(RmkMasterViewModel viewModel)
    {
        this.viewModel = viewModel;

        InitializeComponent();

        DataContext = viewModel;
    }

    #endregion

    #region Methods

    public void Dispose()
    {
        Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!this.disposedValue)
        {
            if (disposing)
            {
                // Empty containers are skipped; otherwise the first visual child is disposed only
                // if it implements IDisposable.
                if (viewCreationContainer.Content != null)
                {
                    (VisualTreeHelper.GetChild(viewCreationContainer, 0) as IDisposable)?.Dispose();
                }
                 
                if (viewPreviewContainer.Content != null)
                {
                    (VisualTreeHelper.GetChild(viewPreviewContainer, 0) as IDisposable)?.Dispose();
                }
                
                viewModel.Dispose();
            }

            this.disposedValue = true;
        }
    }

    #endregion
}
