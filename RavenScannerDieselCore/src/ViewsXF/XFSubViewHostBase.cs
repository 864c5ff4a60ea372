using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// View que hospeda sub views em <see cref="ContentGrid"/>, uma de cada vez.
    /// </summary>
    public abstract class XFSubViewHostBase : XFViewBase, ISubViewHost
    {
        private readonly bool exibirBotoes;
        private ISubView viewAtual;
        private TemplatedView botoesExtras;

        public event EventHandler<BeforeShowSubViewEventArgs> BeforeShowSubView;

        /// <param name="ExibirBotoes">Se os botões do host ficam visíveis enquanto uma sub view é exibida.</param>
        protected XFSubViewHostBase(bool ExibirBotoes)
        {
            exibirBotoes = ExibirBotoes;
        }

        protected abstract Grid ContentGrid { get; }

        protected abstract StackLayout ButtonsStackLayout { get; }

        /// <summary>
        /// Troca a sub view exibida; null apenas remove a atual. Avisa BeforeShowSubView antes.
        /// </summary>
        public Task ShowSubView(ISubView View)
        {
            BeforeShowSubView?.Invoke(this, new BeforeShowSubViewEventArgs(viewAtual, View));

            if (viewAtual is XFViewBase antiga)
            {
                antiga.RaiseDisappearing();
                ContentGrid.Children.Remove(antiga);
            }
            viewAtual = View;
            ButtonsStackLayout.IsVisible = View == null || exibirBotoes;
            if (botoesExtras != null)
                ButtonsStackLayout.Children.Remove(botoesExtras);
            botoesExtras = null;
            if (View is XFViewBase nova)
            {
                nova.IsVisible = true;
                if (nova.Parent is Layout<Xamarin.Forms.View> pai)
                    pai.Children.Remove(nova);
                ContentGrid.Children.Add(nova);
                // Os botões da sub view (recurso extraButtons) entram antes dos botões do host.
                if (nova.Resources != null && nova.Resources.TryGetValue("extraButtons", out var botoes) && botoes is ControlTemplate modelo)
                    ButtonsStackLayout.Children.Insert(0, botoesExtras = new TemplatedView { ControlTemplate = modelo, BindingContext = nova.BindingContext });
                nova.RaiseAppearing();
            }
            return Task.CompletedTask;
        }
    }
}
