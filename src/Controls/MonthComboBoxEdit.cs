/*
 * A month picker whose items pair the numbers 1 to 12 with the current culture's month names. The
 * names are read once, when the static field is initialized, so a later culture change does not
 * update them. The editor stores the number and shows the name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Xpf.Editors;

namespace Sage.PL.RMK.ViewLayer.Controls
{
    public class MonthComboBoxEdit : ComboBoxEdit
    {
        private static readonly Dictionary<int, string> months = Enumerable.Range(1, 12)
                                                                           .ToDictionary(
                                                                                i => i,
                                                                                i => DateTimeFormatInfo.CurrentInfo
                                                                                    .GetMonthName(i));

        public MonthComboBoxEdit()
        {
            ItemsSource = months;
            ValueMember = nameof(KeyValuePair<int, string>.Key);
            DisplayMember = nameof(KeyValuePair<int, string>.Value);
            // Clearing the value through input is disallowed.
            AllowNullInput = false;
        }
    }
}
