/*
 * A Xamarin.Forms page built from compiled XAML, tagged with ViewMapping for IAvancadoView, that
 * exposes its binding context through IXFView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado;
using Raven.ScannerDiesel.Core.Model;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado
{
    [XamlCompilation(XamlCompilationOptions.Compile), ViewMapping(typeof(IAvancadoView))]
    public partial class Avancado : XFViewBase, IAvancadoView
    {
        public Avancado()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the page's own BindingContext, so a value set through IXFView reaches the
        /// XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
