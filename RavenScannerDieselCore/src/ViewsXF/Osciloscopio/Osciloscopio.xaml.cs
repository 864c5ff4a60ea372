/*
 * Xamarin.Forms page registered through ViewMapping as the IOsciloscopioView; it exposes the
 * page's BindingContext to IXFView callers and forwards chart refresh requests to the grafico
 * control.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls;
using DevExpress.Xpo;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    [ViewMapping(typeof(IOsciloscopioView))]
    public partial class Osciloscopio : XFViewBase, IOsciloscopioView, IXFView, IView
    {
        /// <summary>
        /// Passes straight through to the Xamarin.Forms BindingContext, so a value set through
        /// IXFView reaches the page's bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }

        public Osciloscopio()
        {
            // Must run before AtualizarGrafico, which depends on grafico being created from the
            // XAML.
            InitializeComponent();
        }

        public void AtualizarGrafico()
        {
            grafico.AtualizarGrafico();
        }
    }
}
