/*
 * Shows a confirmation dialog and hands back the answer the user picked. Each Show method sets
 * Tipo, which picks the button set, and Texto, the message. It then returns the task from
 * ShowViewForResult. The view's FecharCommand passes the chosen answer to OnFecharCommand, which
 * stores it in Resultado and then closes the view. Close shuts the view without assigning
 * Resultado. Tipo and Texto are shared state on the one presenter, so a later Show call overwrites
 * both.
 */
using Raven.ScannerDiesel.Core.ViewsXF;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class DialogoConfirmarPresenter : BaseMultiXFDialogPresenter<IDialogoConfirmarView, RespostaDialogoConfirmacao>
    {
        private string _Texto;
        public string Texto
        {
            get => _Texto;
            set => ChangeProperty(ref _Texto, value);
        }
        private BotaoDialogoConfirmacao _Tipo;
        public BotaoDialogoConfirmacao Tipo
        {
            get => _Tipo;
            set => ChangeProperty(ref _Tipo, value);
        }

        public DialogoConfirmarPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            FecharCommand = new AsyncDelegateCommand<RespostaDialogoConfirmacao>(OnFecharCommand);
        }

        /// <summary>
        /// Resultado is assigned before CloseView is called, so the answer is already in place
        /// while the view closes.
        /// </summary>
        private Task OnFecharCommand(RespostaDialogoConfirmacao res)
        {
            Resultado = res;
            return CloseView();
        }

        /// <summary>
        /// This path leaves Resultado unchanged, so it keeps whatever value it held before.
        /// </summary>
        public Task Close() => CloseView();

        private AsyncDelegateCommand<RespostaDialogoConfirmacao> _FecharCommand;
        public AsyncDelegateCommand<RespostaDialogoConfirmacao> FecharCommand
        {
            get => _FecharCommand;
            set => ChangeProperty(ref _FecharCommand, value);
        }

        public Task<RespostaDialogoConfirmacao> ShowOkCancel(string Mensagem)
        {
            // Tipo and Texto are both set before ShowViewForResult, so the view has the button set
            // and the message when it appears. The other Show methods follow the same order.
            Tipo = BotaoDialogoConfirmacao.OkCancelar;
            Texto = Mensagem;

            return ShowViewForResult();
        }

        public Task<RespostaDialogoConfirmacao> ShowYesNo(string Mensagem)
        {
            Tipo = BotaoDialogoConfirmacao.SimNao;
            Texto = Mensagem;

            return ShowViewForResult();
        }

        public Task<RespostaDialogoConfirmacao> ShowOk(string Mensagem)
        {
            Tipo = BotaoDialogoConfirmacao.Ok;
            Texto = Mensagem;

            return ShowViewForResult();
        }

        public Task<RespostaDialogoConfirmacao> ShowContinuarCancelar(string Mensagem)
        {
            Tipo = BotaoDialogoConfirmacao.ContinuarCancelar;
            Texto = Mensagem;

            return ShowViewForResult();
        }

        public Task<RespostaDialogoConfirmacao> ShowSimNaoCancelar(string Mensagem)
        {
            Tipo = BotaoDialogoConfirmacao.SimNaoCancelar;
            Texto = Mensagem;

            return ShowViewForResult();
        }
        public Task<RespostaDialogoConfirmacao> ShowSomenteTexto(string Mensagem)
        {
            Tipo = BotaoDialogoConfirmacao.SomenteTexto;
            Texto = Mensagem;

            return ShowViewForResult();
        }
    }
}
