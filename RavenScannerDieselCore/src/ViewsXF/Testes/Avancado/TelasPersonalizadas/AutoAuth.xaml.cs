/*
 * Xamarin.Forms page built from compiled XAML that implements IAutoAuthView and passes the IXFView
 * binding context through to its own.
 */
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IAutoAuthView))]
    public partial class AutoAuth : XFViewBase, IAutoAuthView
    {
        public AutoAuth()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation, so code holding an IXFView reads and writes this page's own
        /// BindingContext.
        /// </summary>
        object IXFView.BindingContext { get => BindingContext; set => BindingContext = value; }
    }
}
