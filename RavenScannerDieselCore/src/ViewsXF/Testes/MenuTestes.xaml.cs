/*
 * Xamarin.Forms page for the test-menu view that hands its XAML grid and button stack to the
 * sub-view host base and maps the view interface's binding context onto the page's own.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.Testes;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IMenuTestesView))]
    public partial class MenuTestes : XFSubViewHostBase, IMenuTestesView
    {
        public MenuTestes() : base(true)
        {
            // Creates the XAML-named elements that the two overrides below return.
            InitializeComponent();

        }

        protected override Grid ContentGrid => grdConteudo;

        protected override StackLayout ButtonsStackLayout => stkButtons;

        /// <summary>
        /// Explicit interface member that reads and writes the page's own BindingContext.
        /// </summary>
        object IXFView.BindingContext
        {
            get => base.BindingContext;
            set => base.BindingContext = value;
        }
    }
}
