/*
 * Xamarin.Forms page mapped to IMenuConfiguracoesView; it builds its compiled XAML when
 * constructed and exposes its binding context through IXFView.
 */
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IMenuConfiguracoesView))]
    public partial class MenuConfiguracoes : XFViewBase, IMenuConfiguracoesView
    {
        public MenuConfiguracoes()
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
