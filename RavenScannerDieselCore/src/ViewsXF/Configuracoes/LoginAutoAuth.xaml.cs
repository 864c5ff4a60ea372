/*
 * Xamarin.Forms page registered for the ILoginAutoAuthView contract through ViewMapping; its XAML
 * is compiled at build time.
 */
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ILoginAutoAuthView))]
    public partial class LoginAutoAuth : XFViewBase, ILoginAutoAuthView
    {
        public LoginAutoAuth()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }

        /// <summary>
        /// Explicit IXFView member that reads and writes the page's own BindingContext.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
