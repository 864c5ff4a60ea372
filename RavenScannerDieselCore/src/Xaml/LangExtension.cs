/*
 * Turns a XAML markup value into text by asking the application's strings service for the key in
 * Source; both ProvideValue forms return that lookup.
 */
using System;
using Raven.ScannerDiesel.Core.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml
{
    /// <summary>
    /// Texto do serviço de strings pela chave em Source: {ex:Lang chave}.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class LangExtension : IMarkupExtension<string>
    {
        public string Source { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            // The service is fetched on every call, and nothing is cached.
            return Aplicativo.Instance.GetService<IStringsService>().GetString(Source);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
