using System.Collections.Generic;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Presenter de uma view exibida em modo de diálogo.
    /// </summary>
    public abstract class BaseXFDialogPresenter<TView> : BasePresenter where TView : class, IView
    {
        private TaskCompletionSource<bool> fechamento;

        public TView View { get; private set; }

        internal override IView ViewBase => View;

        protected BaseXFDialogPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            View = Aplicativo.CriarView<TView>(this);
        }

        /// <summary>
        /// Exibe o diálogo; com WaitForClose a tarefa termina quando ele é fechado, senão quando
        /// ele termina de aparecer.
        /// </summary>
        protected async Task ShowView(bool WaitForClose = true)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            fechamento = tcs;
            await Aplicativo.MainView.ShowDialogView((IDialogView)View);
            if (WaitForClose)
                await tcs.Task;
        }

        protected async Task CloseView()
        {
            await Aplicativo.MainView.CloseDialogView((IDialogView)View);
            fechamento?.TrySetResult(true);
        }
    }

    /// <summary>
    /// Diálogo que devolve um resultado.
    /// </summary>
    public abstract class BaseXFDialogPresenter<TView, TResult> : BaseXFDialogPresenter<TView> where TView : class, IView
    {
        public TResult Resultado { get; protected set; }

        protected BaseXFDialogPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
        }

        /// <summary>
        /// Exibe o diálogo com o resultado zerado e devolve o resultado ao ser fechado.
        /// </summary>
        protected async Task<TResult> ShowViewForResult()
        {
            Resultado = default(TResult);
            await ShowView(true);
            return Resultado;
        }

        protected Task CloseView(TResult Resultado)
        {
            this.Resultado = Resultado;
            return CloseView();
        }
    }

    /// <summary>
    /// Diálogo que pode ser pedido por vários chamadores ao mesmo tempo: se já está aberto, ele
    /// não é exibido de novo, e todos recebem o resultado quando ele é fechado.
    /// </summary>
    public abstract class BaseMultiXFDialogPresenter<TView, TResult> : BasePresenter where TView : class, IView
    {
        private readonly List<TaskCompletionSource<TResult>> pendentes = new List<TaskCompletionSource<TResult>>();
        private bool aberto;

        public TView View { get; private set; }

        internal override IView ViewBase => View;

        public TResult Resultado { get; protected set; }

        protected BaseMultiXFDialogPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            View = Aplicativo.CriarView<TView>(this);
        }

        protected async Task<TResult> ShowViewForResult()
        {
            var tcs = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            bool exibir;
            lock (pendentes)
            {
                pendentes.Add(tcs);
                exibir = !aberto;
                aberto = true;
            }
            if (exibir)
                await Aplicativo.MainView.ShowDialogView((IDialogView)View);
            return await tcs.Task;
        }

        protected async Task CloseView()
        {
            TaskCompletionSource<TResult>[] fechados;
            lock (pendentes)
            {
                if (!aberto)
                    return;
                aberto = false;
                fechados = pendentes.ToArray();
                pendentes.Clear();
            }
            await Aplicativo.MainView.CloseDialogView((IDialogView)View);
            foreach (var tcs in fechados)
                tcs.TrySetResult(Resultado);
        }
    }
}
