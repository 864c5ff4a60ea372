/*
 * Code-behind for a dialog that builds its compiled XAML layout and hands its binding context
 * through the IXFView interface; it is tied to IDialogoInformarCodigoView by the ViewMapping
 * attribute.
 */
using Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao
{
    [ViewMapping(typeof(IDialogoInformarCodigoView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogoInformarCodigo : XFDialogBase, IDialogoInformarCodigoView
    {
        public DialogoInformarCodigo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit interface implementation forwarding to the inherited BindingContext. Code
        /// holding only an IXFView reference therefore reads and sets the same object that the XAML
        /// bindings use.
        /// </summary>
        global::System.Object Raven.ScannerDiesel.Core.IXFView.BindingContext
        {
            get => BindingContext;
            set => BindingContext = value;
        }
    }
}
