using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public partial class OscGuiaTesteCompressao : XFViewBase, IOscGuiaTesteCompressaoView, IXFView, IView
    {
        #region Properties

        /// <summary>
        /// Obtém ou define o objeto de ligação associado a este
        /// <see cref="T:Xamarin.Forms.BindableObject"/>.
        /// </summary>
        /// <value>O contexto de ligação.</value>
        /// <remarks> O contexto de ligação se propaga para quaisquer filhos 
        /// deste <see cref="T:Xamarin.Forms.BindableObject"/>.</remarks>
        object IXFView.BindingContext
        {
	        // Forwards to the inherited BindableObject property, so code that holds only IXFView
	        // sets the same context the markup bindings read.
	        get => this.BindingContext;
	        set => this.BindingContext = value;
        }

        #endregion

        #region IeBaseView interface
        private void __InitComponentRuntime()
        {
            // Loads the markup tied to this type; elements it declares exist only after this call.
            this.LoadFromXaml(typeof(OscGuiaTesteCompressao));
        }
        #endregion
    }
}
