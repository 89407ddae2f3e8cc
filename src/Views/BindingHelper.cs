/*
 * Defines an attached FieldName property for grid cell editors. Each time the value is set, the
 * editor's Tag is rebound to the IsBilled flag of the row entry named by that field, and the flag
 * is converted to a brush.
 */
namespace Sage.PL.RMK.ViewLayer.Views
{
    using DevExpress.Mvvm.UI;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using System;
    using System.Windows;


    public class BindingHelper
    {
        public static readonly DependencyProperty FieldNameProperty =
          DependencyProperty.RegisterAttached("FieldName",
          typeof(string), typeof(BindingHelper),
          new PropertyMetadata(OnFieldNameChanged));

        public static string GetFieldName(LightweightCellEditor obj)
        {
            return (string)obj.GetValue(FieldNameProperty);
        }

        public static void SetFieldName(LightweightCellEditor obj, string value)
        {
            obj.SetValue(FieldNameProperty, value);
        }

        static void OnFieldNameChanged(DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            var fieldName = (string)e.NewValue;

            var converter = new BooleanToObjectConverter
            {
                TrueValue = System.Windows.Media.Brushes.Red,
                FalseValue = System.Windows.Media.Brushes.Blue,
                NullValue = System.Windows.Media.Brushes.Yellow
            };

            // For fieldName "Jan" the path is RowData.Row.[Jan].IsBilled, an indexer lookup on the
            // row object. The converter turns true into red, false into blue and null into yellow.
            var binding = new System.Windows.Data.Binding("RowData.Row.[" + fieldName + "].IsBilled")
            {
                Converter = converter
            };

            // The accessors are typed for LightweightCellEditor, yet the callback also binds a
            // TextEdit. Any other target throws.
            if (d is LightweightCellEditor lightweightCellEditor)
            {
                lightweightCellEditor.SetBinding(FrameworkElement.TagProperty, binding);
            }
            else if (d is TextEdit textEdit)
            {
                textEdit.SetBinding(FrameworkElement.TagProperty, binding);
            }
            else
            {
                throw new Exception("Unsupported object type. Support for: DevExpress.Xpf.Grid.LightweightCellEditor and DevExpress.Xpf.Editors.TextEdit.");
            }
        }
    }
}
