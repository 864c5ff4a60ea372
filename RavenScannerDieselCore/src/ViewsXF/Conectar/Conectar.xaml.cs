/*
 * Xamarin.Forms view mapped to IConectarView, with its XAML compiled at build time and loaded by
 * the constructor.
 */
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Conectar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IConectarView))]
    public partial class Conectar : XFViewBase, IConectarView, IXFView, IView
    {
        public Conectar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes go straight to the base view's BindingContext, so there is one shared
        /// binding context.
        /// </summary>
        object IXFView.BindingContext
        {
            get
            {
                return base.BindingContext;
            }
            set
            {
                base.BindingContext = value;
            }
        }
    }
}
