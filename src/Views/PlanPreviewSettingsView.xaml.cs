/*
 * Code-behind for a settings dialog. It takes its view model from the first DataContext it
 * receives. OK runs the commit command and closes the host window with true. Cancel restores the
 * original values and closes it with false. When loaded, focus goes to the Cancel button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ViewLayer.Views;

public partial class PlanPreviewSettingsView : UserControl, IDisposable
{
    #region Fields

    private PlanPreviewSettingsViewModel viewModel = null;

    #endregion


    #region Constructors

    public PlanPreviewSettingsView()
    {
        InitializeComponent();

        DataContextChanged += OnDataContextChanged;
    }

    #endregion

    #region Methods

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The handler removes itself, so only the first DataContext is captured and later changes
        // are ignored.
        DataContextChanged -= OnDataContextChanged;
        viewModel = (PlanPreviewSettingsViewModel)e.NewValue;
    }

    private void OkButton_OnClick(object sender, RoutedEventArgs e)
    {
        viewModel.CommitSettingsCommand.Execute();

        var parent = Window.GetWindow(this);
        parent.DialogResult = true;
    }

    private void CancelButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Values edited through bindings are reverted before the window closes.
        viewModel.RestoreOriginalValues();

        var parent = Window.GetWindow(this);
        parent.DialogResult = false;
    }

    public void Dispose()
    {
        viewModel = null;
        DataContext = null;
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        CancelButton.Focus();
    }
    #endregion
}
