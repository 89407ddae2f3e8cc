// Compile stand-in for the DevExpress XAML schema URIs this module uses (DevExpress is not served here),
// plus the one internal helper the stand-in types share to register their dependency properties.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors.Settings")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "DevExpress.Mvvm.UI")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "DevExpress.Mvvm.UI.Interactivity")]

namespace DevExpress
{
    /// <summary>Registers a dependency property of TOwner that just holds its value.</summary>
    internal static class StandInProperty
    {
        public static DependencyProperty Register<TOwner, TValue>(string name, TValue defaultValue = default,
            bool twoWay = false, PropertyChangedCallback changed = null) =>
            DependencyProperty.Register(name, typeof(TValue), typeof(TOwner),
                new FrameworkPropertyMetadata(defaultValue,
                    twoWay ? FrameworkPropertyMetadataOptions.BindsTwoWayByDefault : FrameworkPropertyMetadataOptions.None,
                    changed));
    }
}
