using System;
using System.Globalization;
using System.Linq;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// Texto da escala de tensão (índice de OsciloscopioUtil.tensoesValor).
    /// </summary>
    public class EscalaTensaoValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return OsciloscopioUtil.FormataTensaoEscala(OsciloscopioUtil.tensoesValor[System.Convert.ToInt32(value)]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Texto da escala de corrente (índice de OsciloscopioUtil.correntesValor).
    /// </summary>
    public class EscalaCorrenteValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return OsciloscopioUtil.FormataCorrenteSemDecimal(OsciloscopioUtil.correntesValor[System.Convert.ToInt32(value)]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Texto do botão da escala do ConverterParameter para o canal (DadosCanal), com a sua atenuação; 0 desliga o canal.
    /// </summary>
    public class EscalaCanalValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var escala = System.Convert.ToInt32(parameter);
            if (escala == 0)
                return (string)((IMarkupExtension)new LangExtension { Source = "oscCanalOff" }).ProvideValue(null);
            var canal = value as DadosCanal;
            return canal == null ? null : OsciloscopioUtil.RetornaTensao(escala, canal.AtenuacaoModo, canal.Atenuacao);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Verdadeiro quando todos os valores são iguais.
    /// </summary>
    public class TodosEqualsMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.All(v => Equals(v, values[0]));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// ValorTrue quando todos os valores são iguais, senão ValorFalse.
    /// </summary>
    public class IIFTodosEqualsMultiConverter : TodosEqualsMultiConverter, IMultiValueConverter
    {
        public object ValorTrue { get; set; }
        public object ValorFalse { get; set; }

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)Convert(values, targetType, parameter, culture) ? ValorTrue : ValorFalse;
        }
    }

    /// <summary>
    /// Falso quando o valor é nulo.
    /// </summary>
    public class FalseIfNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A navegação do histórico aparece quando há mais quadros que as cinco miniaturas.
    /// </summary>
    public class NavegacaoHistoricoValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32(value) > 5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
