/*
 * Picks one of two values set in XAML, based on a boolean.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// ValorTrue se o valor for verdadeiro, senão ValorFalse.
    /// </summary>
    public class IIF : IValueConverter
    {
        /// <summary>
        /// Either may be left unset, and then that case yields null.
        /// </summary>
        public object ValorTrue { get; set; }
        public object ValorFalse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true gives ValorTrue; null or any non-bool value gives ValorFalse.
            return value is bool b && b ? ValorTrue : ValorFalse;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
