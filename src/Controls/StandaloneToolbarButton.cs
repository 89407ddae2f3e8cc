/*
 * A WPF Button that adds an Image dependency property of type DrawingImage, with a default of
 * null, which styles or bindings can set for the button's icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sage.PL.RMK.ViewLayer.Controls
{
    public class StandaloneToolbarButton : Button
    {
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register(nameof(Image), typeof(DrawingImage), typeof(StandaloneToolbarButton),
                new PropertyMetadata());

        public DrawingImage Image
        {
            get => (DrawingImage)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }
    }
}
