using System;
using System.Globalization;
using System.Linq;
using Raven.ScannerDiesel.Core.Model;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// Readings the scanner sends without limits (both int.MaxValue, as state readings) show their
    /// value across the value, minimum and maximum columns.
    /// </summary>
    public class LeituraColumnSpanConverter : IValueConverter
    {
        internal static bool SemLimites(object value) => value is Leitura l && l.ValorMinimo == int.MaxValue && l.ValorMaximo == int.MaxValue;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => SemLimites(value) ? 3 : 1;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The width of a reading's value: Expandido when it spans the limit columns.
    /// </summary>
    public class LeituraLabelWidthConverter : IValueConverter
    {
        public double Normal { get; set; }
        public double Expandido { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => LeituraColumnSpanConverter.SemLimites(value) ? Expandido : Normal;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The colour of a reading's value from (ForaDeEspecificacoes, ValorAtualizado): red out of
    /// its limits, the label's own colour otherwise.
    /// </summary>
    public class CorLeituraMultiBinding : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values != null && values.Length > 0 && values[0] is bool fora && fora ? Color.Red : Color.Default;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// State readings (the kernel's state unit) have no graph, so their selection box is hidden.
    /// </summary>
    public class HideCheckboxLeituraEstadoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is int unidade && unidade == Kernel.Dados.Instance.IDUnidadeEstado);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The largest of the bound numbers, and at least MinValue.
    /// </summary>
    public class MaxValueMultiConverter : IMultiValueConverter
    {
        public double MinValue { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return (values ?? new object[0]).OfType<IConvertible>().Select(v => v.ToDouble(CultureInfo.InvariantCulture)).Concat(new[] { MinValue }).Max();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
