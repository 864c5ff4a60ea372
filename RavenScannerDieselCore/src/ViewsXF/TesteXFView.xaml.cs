/*
 * Xamarin.Forms view, registered for ITesteXFView, that loads its compiled XAML and exposes two
 * constant properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Model;
using DLToolkit.Forms.Controls;
using Raven.ScannerDiesel.Core.Xaml.ValueConverters;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ITesteXFView))]
    public partial class TesteXFView : XFViewBase, ITesteXFView
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(TesteXFView).FullName);

        /// <summary>
        /// Expression-bodied, so each read returns the same constant with no setter or change
        /// notification.
        /// </summary>
        public int ValorTeste => 800;
        public bool Inverter => true;

        /// <summary>
        /// Routes the interface's BindingContext to the Xamarin.Forms one, so a context set through
        /// IXFView reaches the bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }

        public TesteXFView()
		{
			// Builds the XAML-declared elements, which exist only after this call.
			InitializeComponent ();
        }
    }
}
