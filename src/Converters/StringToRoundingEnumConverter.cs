/*
 * Maps the two BillingPlanRounding values handled here to Polish labels and back. Any other value,
 * non-enum input or unrecognized text gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Sage.PL.FK.Api.BusinessLayer.BillingPlanDomainModel;

namespace Sage.PL.RMK.ViewLayer.Converters
{
    public class StringToRoundingEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BillingPlanRounding rounding)
            {
                if (rounding == BillingPlanRounding.MonthAfterSettlementCompletion)
                    return "pierwszy miesiąc";
                if (rounding == BillingPlanRounding.LastMonth)
                    return "ostatni miesiąc";
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text must match a label exactly, case included, so the round trip LastMonth →
            // "ostatni miesiąc" → LastMonth holds, while "Ostatni miesiąc" gives null.
            switch (value?.ToString())
            {
                case "pierwszy miesiąc":
                    return BillingPlanRounding.MonthAfterSettlementCompletion;
                case "ostatni miesiąc":
                    return BillingPlanRounding.LastMonth;
            }

            return null;
        }
    }
}
