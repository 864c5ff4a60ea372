/*
 * Xamarin Forms page mapped to IFalhasView that loads its compiled XAML and routes IXFView's
 * BindingContext to the page's own.
 */
using DLToolkit.Forms.Controls;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.Testes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IFalhasView))]
    public partial class Falhas : XFViewBase, IFalhasView
    {
        public Falhas()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Callers holding the page as IXFView read and set the binding context that the XAML
        /// bindings use.
        /// </summary>
        object IXFView.BindingContext
        {
            get => base.BindingContext;
            set => base.BindingContext = value;
        }
    }
}
