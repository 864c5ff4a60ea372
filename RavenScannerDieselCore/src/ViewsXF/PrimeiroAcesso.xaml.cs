/*
 * Page view that loads its compiled XAML on construction and exposes the Xamarin.Forms binding
 * context through the IXFView interface.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IPrimeiroAcessoView))]
    [FullScreen]
    public partial class PrimeiroAcesso : XFViewBase, IPrimeiroAcessoView
    {
		public PrimeiroAcesso ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Forwards to the page's own BindingContext, so a context set through IXFView reaches the
        /// XAML bindings.
        /// </summary>
        object IXFView.BindingContext { get => base.BindingContext; set => base.BindingContext = value; }
    }
}
