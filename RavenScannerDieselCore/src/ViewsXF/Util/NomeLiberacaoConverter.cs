/*
 * One-way XAML value converter that shows the bound value as its ToString text.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF.Util
{
    /// <summary>
    /// Name of the released system (DadosLiberacao.Sistema, a SistemaLiberacao).
    /// </summary>
    public class NomeLiberacaoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields null instead of throwing.
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings work; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
