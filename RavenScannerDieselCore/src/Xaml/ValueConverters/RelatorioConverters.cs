using System;
using System.Globalization;
using Raven.ScannerDiesel.Core.Services;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// Texto do serviço de strings cuja chave é o valor, ou o ConverterParameter formatado com o valor.
    /// </summary>
    public class LangConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            var chave = parameter == null ? value.ToString() : string.Format(parameter.ToString(), value);
            return Aplicativo.Instance.GetService<IStringsService>().GetString(chave);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Altura de uma linha a partir da altura do conteúdo: conteúdo mais Padding acima e abaixo, no mínimo MinHeight.
    /// </summary>
    public class HeightRequestConverter : IValueConverter
    {
        public double MinHeight { get; set; }
        public double Padding { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double altura = value == null ? 0 : System.Convert.ToDouble(value);
            return Math.Max(MinHeight, altura + 2 * Padding);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
