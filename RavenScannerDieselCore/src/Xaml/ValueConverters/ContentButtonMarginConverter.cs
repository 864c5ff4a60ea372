/*
 * Shifts a button's content while the button is pressed, by turning the pressed state into a
 * margin.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// Desloca o conteúdo do botão enquanto ele está pressionado.
    /// </summary>
    public class ContentButtonMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Pressed gives Thickness(2, 2, -2, -2), which moves the content 2 right and 2 down at
            // its same size; any other value gives zero.
            return value is bool pressionado && pressionado ? new Thickness(2, 2, -2, -2) : new Thickness(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
