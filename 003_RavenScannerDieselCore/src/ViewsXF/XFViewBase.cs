using System;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Base das views: a MainView dispara Appearing e Disappearing ao exibir e ao trocar a view.
    /// </summary>
    public class XFViewBase : ContentView, IXFView
    {
        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public void RaiseAppearing()
        {
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseDisappearing()
        {
            Disappearing?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Base das views exibidas em modo de diálogo.
    /// </summary>
    public class XFDialogBase : XFViewBase, IXFDialogView
    {
    }
}
