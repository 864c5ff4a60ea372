/*
 * Turns bound values into display results: a localized text looked up by a prefixed key, the
 * value's own text, or a resource image by name. In all three, a null value gives null.
 */
using System;
using System.Globalization;
using Raven.ScannerDiesel.Core.Services;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.ValueConverters
{
    /// <summary>
    /// Texto do serviço de strings cuja chave é o ConverterParameter (prefixo) seguido do valor.
    /// </summary>
    public class StringsServiceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            // The key is the parameter's text followed by the value's: parameter "erro_" and value
            // 3 give "erro_3". A null parameter adds nothing, so the value alone becomes the key.
            return Aplicativo.Instance.GetService<IStringsService>().GetString(parameter + value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Imagem dos recursos cujo nome é o valor, formatado pelo ConverterParameter se houver.
    /// </summary>
    public class ImageResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            // With a parameter, the value fills its format slot: "ico_{0}.png" with value 2 names
            // "ico_2.png". Without one, the value's own text is the name.
            var nome = parameter == null ? value.ToString() : string.Format(parameter.ToString(), value);
            return ImageResourceExtension.LoadImage(nome);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
