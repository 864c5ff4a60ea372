/*
 * Declares part of the OscCanal view: a shared logger and two bindable properties, one for the
 * selected channel's data and one for the selected channel button, each reporting changes through
 * its own static callback.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NLog;
using Xamarin.Forms.Internals;
using Raven.ScannerDiesel.Core.Xaml.Controls;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls {
    public partial class OscCanal : ContentView {
        /// <summary>
        /// Static, so every OscCanal instance writes to the same logger, named after the class's
        /// full name.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger(typeof(OscCanal).FullName);

        /// <summary>
        /// Starts as null and binds one way by default; Xamarin.Forms calls
        /// OnDadosCanalSelecionadoChanged only when the new value differs from the old one.
        /// </summary>
        public static readonly BindableProperty DadosCanalSelecionadoProperty =
            BindableProperty.Create(
                "DadosCanalSelecionado",
                typeof(DadosCanal),
                typeof(OscCanal),
                null,
                BindingMode.OneWay, null,
                OnDadosCanalSelecionadoChanged);

        /// <summary>
        /// Same setup as the data property: null by default, one-way, with changes reported to
        /// OnBotaoCanalSelecionadoChanged.
        /// </summary>
        public static readonly BindableProperty BotaoCanalSelecionadoProperty =
            BindableProperty.Create(
                "BotaoCanalSelecionado",
                typeof(BotaoOsciloscopioAtivo),
                typeof(OscCanal),
                null,
                BindingMode.OneWay, null,
                OnBotaoCanalSelecionadoChanged);
    }
}
