/*
 * Declares a view whose explicit IXFView.BindingContext reads and writes the Xamarin.Forms
 * BindingContext, so code holding the interface sets the same object the bindings use.
 */
using System.Dynamic;
using DevExpress.Xpo.Metadata;
using Raven.ScannerDiesel.Core.Model;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class RelatorioGeral : XFViewBase, IRelatorioGeralView
    {
        private void InitComponents()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation: it is reachable only through an IXFView reference, and it
        /// forwards both ways without any conversion.
        /// </summary>
        object IXFView.BindingContext
        {
            get
            {
                return BindingContext;
            }
            set
            {
                BindingContext = value;
            }
        }
    }
}
