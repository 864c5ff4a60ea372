/*
 * Code-behind for a compiled XAML page that ViewMapping ties to IAtuadoresView; it builds the
 * page's UI and exposes its binding context through IXFView.
 */
using Raven.ScannerDiesel.Core.Presenter.Testes;
using Raven.ScannerDiesel.Core.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Xaml.ValueConverters;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IAtuadoresView))]
    public partial class Atuadores : XFViewBase, IAtuadoresView
    {
        public Atuadores()
        {
            // Creates the controls declared in the XAML, so it must run before they are used.
            InitializeComponent();
        }

        /// <summary>
        /// Lets code holding only IXFView read and set the page's own Xamarin.Forms BindingContext.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
