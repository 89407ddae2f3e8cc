// Compile stand-in for the DevExpress WPF bar item this module uses (DevExpress is not served here):
// a menu button item that holds its content, visibility and command; nothing is shown or clicked.
#pragma warning disable CS0067 // the event is declared for handlers; the stand-in never raises it

using System;
using System.Windows;
using System.Windows.Input;

namespace DevExpress.Xpf.Bars
{
    using P = DevExpress.StandInProperty;

    public class BarButtonItem : FrameworkContentElement
    {
        public static readonly DependencyProperty ContentProperty = P.Register<BarButtonItem, object>(nameof(Content));
        public static readonly DependencyProperty IsVisibleProperty = P.Register<BarButtonItem, bool>(nameof(IsVisible), true);
        public static readonly DependencyProperty CommandProperty = P.Register<BarButtonItem, ICommand>(nameof(Command));
        public static readonly DependencyProperty CommandParameterProperty = P.Register<BarButtonItem, object>(nameof(CommandParameter));

        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public event ItemClickEventHandler ItemClick;
    }

    public class ItemClickEventArgs : EventArgs
    {
        public BarButtonItem Item { get; set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
}
