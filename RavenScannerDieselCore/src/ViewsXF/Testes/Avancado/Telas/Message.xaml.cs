/*
 * XAML-compiled page mapped by attribute to IMessageView, exposing its Xamarin.Forms binding
 * context through IXFView.
 */
#pragma warning disable RCS1171
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
    using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
    using Raven.ScannerDiesel.Core.ViewsXF;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IMessageView))]
    public partial class Message : XFViewBase, IMessageView, IXFView
    {
        public Message()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the base property, so data set through IXFView reaches the page's XAML
        /// bindings.
        /// </summary>
        object IXFView.BindingContext { get => base.BindingContext; set => base.BindingContext = value; }
    }
}
