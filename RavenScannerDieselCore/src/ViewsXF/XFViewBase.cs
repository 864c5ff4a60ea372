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

    /// <summary>
    /// View do presenter TPresenter (o seu BindingContext).
    /// </summary>
    public class XFViewBase<TPresenter> : XFViewBase where TPresenter : class
    {
        public new TPresenter BindingContext
        {
            get => base.BindingContext as TPresenter;
            set => base.BindingContext = value;
        }
    }

    /// <summary>
    /// Diálogo do presenter TPresenter (o seu BindingContext).
    /// </summary>
    public class XFDialogBase<TPresenter> : XFDialogBase where TPresenter : class
    {
        public new TPresenter BindingContext
        {
            get => base.BindingContext as TPresenter;
            set => base.BindingContext = value;
        }
    }
}
