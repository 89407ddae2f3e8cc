/*
 * Converts between an AccountIdentifier and its number text for binding. A value that is not an
 * AccountIdentifier shows as null. Writing back null yields AccountIdentifier.Empty, while any
 * other value is wrapped from its ToString text.
 */
using System;
using System.Windows.Data;
using Sage.PL.FK.Api.Interfaces.Models;

namespace Sage.PL.RMK.ViewLayer.Converters
{
    public class TextToAccountIdentifierConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;
            
            var accountIdentifier = value as AccountIdentifier;
            
            return accountIdentifier?.Number;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return AccountIdentifier.Empty;
            
            return new AccountIdentifier(value.ToString());
        }
    }
}
