using System;
using System.Globalization;
using System.Windows.Data;
using Common.Models.Call;
using GUI.Models;

namespace GUI.Converters
{
    /// <summary>
    /// Builds the CommandParameter of a call's spy or redirect menu item: values[0] is the call and
    /// values[1] the item's value (a prefix or a number). The parameter "Spy" gives a
    /// SpyValuesModel; anything else a RedirectValuesModel.
    /// </summary>
    public class CallMenuValuesConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var call = values.Length > 0 ? values[0] as CallModel : null;
            var value = values.Length > 1 ? values[1] as string : null;

            if (string.Equals(parameter as string, "Spy", StringComparison.OrdinalIgnoreCase))
            {
                return new SpyValuesModel { Call = call, Prefix = value };
            }

            return new RedirectValuesModel { Call = call, Number = value };
        }

        /// <summary>
        /// Conversion is one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
