/*
 * Forwards the interface's BindingContext to the base class's own BindingContext, so code holding
 * only the interface reads and writes the same binding source.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Presenter;
using DevExpress.Data.Internal;
using Raven.ScannerDiesel.Core.Model;
using static OxyPlot.Annotations.TextualAnnotation;


namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes
{
    public partial class InformacoesSistema : XFViewBase, IInformacoesSistemaView
    {
        /// <summary>
        /// Explicit implementation: it is reachable only through an IXFView reference and leaves
        /// the inherited BindingContext member on the class unchanged.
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
