/*
 * Dialog content for picking a month and year, exposed as a DateTime on the first day of that
 * month. It starts at the current month, and its OK and Cancel buttons set the host window's
 * DialogResult to close a modal dialog. Delete or Backspace clears a month combo box that allows
 * null input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.RMK.ApplicationLayer.ViewModels;

namespace Sage.PL.RMK.ViewLayer.Views
{
    /// <summary>
    /// Interaction logic for InsertPeriodView.xaml
    /// </summary>
    public partial class InsertPeriodView : UserControl, IDisposable
    {
        private readonly InsertPeriodViewModel vm;

        public InsertPeriodView(InsertPeriodViewModel insertPeriodViewModel)
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the setter writes into the XAML
            // editors.
            Result = DateTime.Now;

            vm = insertPeriodViewModel;
            DataContext = vm;
        }

        public DateTime Result
        {
            // The day is always 1, so setting any day in a month reads back as the first of that
            // month in the same year. Both editors must hold values when this is read.
            get => new DateTime((int) YearSpinEdit.Value,(int) MonthComboBoxEdit.EditValue,1);
            set
            {
                YearSpinEdit.Value = value.Year;
                MonthComboBoxEdit.EditValue = value.Month;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and becomes its return
            // value.
            Window.GetWindow(this).DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).DialogResult = false;
        }

        public void Dispose()
        {
            
        }

        private void SourceDateTime_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Delete and Backspace clear the box; all other keys keep normal editing.
            if (e.Key != Key.Delete && e.Key != Key.Back)
                return;

            var comboBoxEdit = (ComboBoxEdit) sender;
            if(!comboBoxEdit.AllowNullInput)
                return;

            // Marking the event handled stops the editor's default key processing from acting on
            // the cleared value.
            comboBoxEdit.EditValue = null;
            e.Handled = true;
        }
    }
}
