using System;
using System.Globalization;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// Posição na régua do valor (values[0]) entre ValorInicial e ValorFinal, numa régua do tamanho values[1].
    /// </summary>
    public class PosicaoReguaMultiValueConverter : IMultiValueConverter
    {
        public double ValorInicial { get; set; }
        public double ValorFinal { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2 || values[0] == null || values[1] == null || ValorFinal == ValorInicial)
                return 0d;
            double valor = System.Convert.ToDouble(values[0]), tamanho = System.Convert.ToDouble(values[1]);
            return (valor - ValorInicial) / (ValorFinal - ValorInicial) * tamanho;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Alinhamento da régua: invertida (valor verdadeiro) a partir do fim, senão do início.
    /// </summary>
    public class ReguaOptionsValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool inverter && inverter ? LayoutOptions.End : LayoutOptions.Start;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
