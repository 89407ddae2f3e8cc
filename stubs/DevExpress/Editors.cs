// Compile stand-in for the DevExpress WPF editor types this module uses (DevExpress is not served here):
// the editors as plain Controls whose properties hold their values, the grid column edit settings,
// and the focus helper. Nothing is rendered, masked, validated or popped up.
#pragma warning disable CS0067 // events are declared for handlers; the stand-in never raises them

using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    using P = DevExpress.StandInProperty;

    public enum MaskType { Numeric }

    /// <summary>
    /// In DevExpress these args carry OldValue and NewValue; here they carry nothing, so handlers
    /// must read EditValue from the editor.
    /// </summary>
    public class EditValueChangedEventArgs : EventArgs
    {
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class BaseEdit : Control
    {
        public static readonly DependencyProperty EditValueProperty = P.Register<BaseEdit, object>(nameof(EditValue),
            twoWay: true, changed: (d, e) => ((BaseEdit)d).EditValueChanged?.Invoke(d, new EditValueChangedEventArgs()));
        public static readonly DependencyProperty IsReadOnlyProperty = P.Register<BaseEdit, bool>(nameof(IsReadOnly),
            changed: (d, e) => ((BaseEdit)d).OnIsReadOnlyChanged());

        public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

        /// <summary>Raised whenever EditValue changes.</summary>
        public event EditValueChangedEventHandler EditValueChanged;

        protected virtual void OnIsReadOnlyChanged() { }

        /// <summary>
        /// Always true here, whereas DevExpress runs the editor's validation and returns false when
        /// the value is invalid.
        /// </summary>
        public virtual bool DoValidate() => true;
    }

    public class TextEdit : BaseEdit
    {
        public string Mask { get; set; }
        public MaskType MaskType { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }
    }

    public class ButtonEdit : TextEdit
    {
        public bool? AllowDefaultButton { get; set; }

        protected virtual void OnDefaultButtonClick(object sender, RoutedEventArgs e) { }
    }

    public class SpinEdit : TextEdit
    {
        public static readonly DependencyProperty ValueProperty = P.Register<SpinEdit, decimal>(nameof(Value), twoWay: true);

        public decimal Value { get => (decimal)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public bool IsFloatValue { get; set; }
    }

    public class ComboBoxEdit : ButtonEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty = P.Register<ComboBoxEdit, object>(nameof(ItemsSource));

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        public bool IsTextEditable { get; set; }
        public bool AllowNullInput { get; set; }
    }

    public class CheckEdit : BaseEdit
    {
        public static readonly DependencyProperty IsCheckedProperty = P.Register<CheckEdit, bool?>(nameof(IsChecked), false, twoWay: true);
        public static readonly DependencyProperty ContentProperty = P.Register<CheckEdit, object>(nameof(Content));

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class DateEdit : ButtonEdit
    {
        public static readonly DependencyProperty DateTimeProperty = P.Register<DateEdit, DateTime>(nameof(DateTime), twoWay: true);

        public DateTime DateTime { get => (DateTime)GetValue(DateTimeProperty); set => SetValue(DateTimeProperty, value); }
    }

    public static class MoveFocusHelper
    {
        /// <summary>
        /// Does nothing here, whereas DevExpress moves keyboard focus to the next element, or to
        /// the previous one when isReverse is true.
        /// </summary>
        public static void MoveFocus(FrameworkElement element, bool isReverse) { }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    using P = DevExpress.StandInProperty;

    /// <summary>Type of GridColumn.EditSettings.</summary>
    public abstract class BaseEditSettings : DependencyObject
    {
    }

    public class TextEditSettings : BaseEditSettings
    {
        public string Mask { get; set; }
        public MaskType MaskType { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }
    }
}
