/*
 * Tests whether a flags value holds all bits of the parameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// Verdadeiro quando o valor (enum de flags) contém o ConverterParameter.
    /// </summary>
    public class HasFlag : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;
            // Both sides go through Int64, and the flag needs all its bits: value 5 with flag 4
            // gives 5 & 4 = 4, true; with flag 6 it gives 4, not 6, false. A flag of 0 is always
            // true.
            var flag = System.Convert.ToInt64(parameter);
            return (System.Convert.ToInt64(value) & flag) == flag;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
