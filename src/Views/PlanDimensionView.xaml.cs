/*
 * Dialog content for plan dimensioning that sizes its host window on first load and closes it with
 * a positive result when OK is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Controls.Utilities;

namespace Sage.PL.RMK.ViewLayer.Views
{
    /// <summary>
    /// Interaction logic for PlanDimensionView.xaml
    /// </summary>
    public partial class PlanDimensionView : UserControl, IDisposable, ICustomZoomAreas
    {
        public PlanDimensionView()
        {
            InitializeComponent();
            Loaded += OnLoaded;

        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first limits the sizing to the first load. The minimums match the
            // initial 500 by 780 size, so the window can grow but never shrink below it.
            Loaded -= OnLoaded;
            var window = Window.GetWindow(this);
            window.Height = 500;
            window.Width = 780;
            window.MinHeight = 500;
            window.MinWidth = 780;


        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).DialogResult = true;
        }

        public void Dispose()
        {
            DataContext = null;
        }
    }
}
