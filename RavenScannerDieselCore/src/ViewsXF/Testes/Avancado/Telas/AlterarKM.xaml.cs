/*
 * A Xamarin.Forms page, compiled from XAML, that serves as the IAlterarKMView and exposes its
 * binding context through IXFView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Core.Xaml.ValueConverters;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IAlterarKMView))]
    public partial class AlterarKM : XFViewBase, IAlterarKMView
    {
        public AlterarKM ()
		{
			InitializeComponent ();
        }

        /// <summary>
        /// Explicit implementation that forwards reads and writes to the page's own BindingContext,
        /// so a value set through IXFView drives the XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
