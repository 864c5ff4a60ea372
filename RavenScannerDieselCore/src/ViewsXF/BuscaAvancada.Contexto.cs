/*
 * Forwards the IXFView BindingContext to the inherited Xamarin.Forms BindingContext, so reads and
 * writes through the interface hit the same binding.
 */
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Dados;
using Raven.ScannerDiesel.Core.Presenter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class BuscaAvancada : XFViewBase, IBuscaAvancadaView, IXFView, IView
    {
        /// <summary>
        /// As an explicit implementation, this property is reachable only through an IXFView
        /// reference.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
