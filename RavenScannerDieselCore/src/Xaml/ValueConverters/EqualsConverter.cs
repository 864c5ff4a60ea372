using System;
using System.Globalization;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// Verdadeiro quando o valor é igual ao ConverterParameter; compara também pelo texto, pois o
    /// parâmetro escrito no XAML chega como string. Com FalseIfNull, um valor nulo dá falso.
    /// </summary>
    public class EqualsConverter : IValueConverter
    {
        public bool FalseIfNull { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return !FalseIfNull && parameter == null;
            return Equals(value, parameter) || string.Equals(value.ToString(), parameter?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class NotEqualsConverter : EqualsConverter, IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)Convert(value, targetType, parameter, culture);
        }
    }
}
