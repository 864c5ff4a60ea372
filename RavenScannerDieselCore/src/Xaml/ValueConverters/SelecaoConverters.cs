using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Dados;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// Ano com a letra que o representa na 10ª posição do VIN, ex.: "2010 (A)".
    /// </summary>
    public class AnoVINConverter : IValueConverter
    {
        const string Letras = "ABCDEFGHJKLMNPRSTVWXY123456789";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!int.TryParse(value?.ToString(), out int ano) || ano < 1980)
                return value?.ToString();
            return string.Format("{0} ({1})", ano, Letras[(ano - 1980) % Letras.Length]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Verdadeiro quando o valor (enum de flags) tem mais flags ligadas que o ConverterParameter.
    /// </summary>
    public class FlagsCountGreatherThan : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long flags = value == null ? 0 : System.Convert.ToInt64(value);
            int count = 0;
            for (; flags != 0; flags &= flags - 1)
                count++;
            return count > System.Convert.ToInt32(parameter ?? 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Nomes dos tipos dos sistemas (lista de Sistema), sem repetição, separados por vírgula.
    /// </summary>
    public class JoinTiposSistemas : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is IEnumerable sistemas))
                return null;
            return string.Join(", ", sistemas.OfType<Sistema>().Where(s => s.TipoSistema != null).Select(s => s.TipoSistema.Nome).Distinct());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Texto do serviço de strings cuja chave é o ConverterParameter, formatado com o valor.
    /// </summary>
    public class StringsServiceFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format(Aplicativo.Instance.GetService<IStringsService>().GetString(parameter?.ToString()) ?? "", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
