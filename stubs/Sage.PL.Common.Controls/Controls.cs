// Stand-in for the host program's WPF parts (Sage.PL.Common.Controls and friends): the shell
// navigator that shows a view in a window, window helpers, the toolbar group and the
// dimensioning window. The host is not served here; these are plain and never run on this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Dimensioning.Services;
using Sage.PL.Navigation.Interfaces;

namespace Sage.PL.Common.Controls
{
    /// <summary>Marks a view whose areas the shell zooms.</summary>
    public interface ICustomZoomAreas
    {
    }

    /// <summary>The shell's toolbar: its buttons in a row.</summary>
    public class CommandButtonsGroup : StackPanel
    {
        public CommandButtonsGroup() => this.Orientation = Orientation.Horizontal;
    }
}

namespace Sage.PL.Common.Controls.Utilities
{
    /// <summary>Shows each view in a window of its own.</summary>
    public class WindowShellNavigator : IShellNavigator2
    {
        public bool? ShowDialog(object view, OpenViewParams parameters) => CreateWindow(view, parameters).ShowDialog();

        public void ShowWindow(object view, OpenViewParams parameters) => CreateWindow(view, parameters).Show();

        public void ShowViewAsync<TView>(Func<TView> createView, OpenViewParams parameters) =>
            CreateWindow(createView(), parameters).Show();

        private static Window CreateWindow(object view, OpenViewParams parameters) => new Window
        {
            Content = view,
            Title = parameters.Title,
            Width = 1000,
            Height = 700,
            WindowStartupLocation = WindowStartupLocation.CenterScreen
        };
    }
}

namespace Sage.PL.Common.Styles.Generic.Behaviors
{
    public static class ViewHelper
    {
        public static void SetTitle(DependencyObject view, string title)
        {
            var window = Window.GetWindow(view);
            if (window != null)
            {
                window.Title = title;
            }
        }

        public static void CloseView(DependencyObject view, bool result) => Window.GetWindow(view)?.Close();
    }
}

namespace Sage.PL.Dimensioning.UI
{
    public static class DimensioningUIHelper
    {
        /// <summary>A window that lists the plans it was opened for.</summary>
        public static Window CreateDimensioningRmkWindow(IEnumerable<RmkPlanId> plans) => new Window
        {
            Width = 500,
            Height = 300,
            Content = new ListBox { ItemsSource = plans.Select(x => x.ToString()).ToList() }
        };
    }
}
