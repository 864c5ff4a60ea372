using System;
using Raven.ScannerDiesel.Core.DebugMode;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml
{
    /// <summary>
    /// Verdadeiro em modo de depuração ("DebugMode") ou quando a opção de depuração está ligada.
    /// </summary>
    [ContentProperty(nameof(DebugOption))]
    public class DebugOptionExtension : IMarkupExtension<bool>
    {
        public string DebugOption { get; set; }

        public bool ProvideValue(IServiceProvider serviceProvider)
        {
            if (DebugOption == "DebugMode")
                return Aplicativo.Instance.DebugMode;
            return DebugOptions.CheckOption(DebugOption);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
