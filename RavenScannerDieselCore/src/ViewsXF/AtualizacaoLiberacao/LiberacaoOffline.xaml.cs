/*
 * Xamarin.Forms page implementing ILiberacaoOfflineView, with its XAML compiled at build time.
 */
using Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao;
using Raven.ScannerDiesel.Core.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao
{
    [ViewMapping(typeof(ILiberacaoOfflineView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiberacaoOffline : XFViewBase, ILiberacaoOfflineView
    {
		public LiberacaoOffline ()
		{
			// Builds the XAML-defined layout; named elements are null until this runs.
			InitializeComponent ();
		}
	}
}
