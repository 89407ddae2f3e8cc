/*
 * Code-behind for a plain OK/Cancel dialog. It only sets the host window's DialogResult, true for
 * OK and false for Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sage.PL.RMK.ViewLayer.Views;

public partial class PrintOrExportView : UserControl, IDisposable
{
    #region Constructors

    public PrintOrExportView()
    {
        InitializeComponent();
    }

    #endregion

    #region Methods

    private void OkButton_OnClick(object sender, RoutedEventArgs e)
    {
        var parent = Window.GetWindow(this);
        parent.DialogResult = true;
    }

    private void CancelButton_OnClick(object sender, RoutedEventArgs e)
    {
        var parent = Window.GetWindow(this);
        parent.DialogResult = false;
    }

    /// <summary>
    /// There is nothing to release, so Dispose is empty.
    /// </summary>
    public void Dispose()
    {
    }

    #endregion
}
