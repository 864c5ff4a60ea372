/*
 * Lets the user pick an oscilloscope attenuation from eight fixed options. Each option is a pair
 * of a mode (1 or 2) and a value, and each pick goes straight to OsciloscopioPresenter while the
 * dialog stays open. ShowAsync loads the title, mode and value, works out the highlighted button
 * from them with retornaBotao, then shows the view. Each option command sets AtenuacaoModo,
 * Atenuacao and Botao together and then calls AtualizaAtenuacao, which wraps the forwarding call
 * in a named lock. Only CancelarCommand closes the view.
 */
#region Imports

using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Model;
using System.Threading.Tasks;

#endregion

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    public class OscDialogoAtenuacaoPresenter : BaseXFDialogPresenter<IOscDialogoAtenuacaoView>
    {
        #region Attributes & Properties
        /// <summary>
        /// Name of the lock that AtualizaAtenuacao takes through AsyncLock and gives back through
        /// AsyncRelease; both calls must use this same key.
        /// </summary>
        private const string guardKey = "guard";
        
        private string _Titulo;
        public string Titulo
        {
            get
            {
                return _Titulo;
            }
            set
            {
                ChangeProperty(ref _Titulo, value);
            }
        }
        
        /// <summary>
        /// Chooses which option table applies. The handlers write 1 for the multiplier options and
        /// 2 for the mV/A options, while retornaBotao treats any value other than 1 as the second
        /// table.
        /// </summary>
        private int _AtenuacaoModo;
        public int AtenuacaoModo
        {
            get
            {
                return _AtenuacaoModo;
            }
            set
            {
                ChangeProperty(ref _AtenuacaoModo, value);
            }
        }

        /// <summary>
        /// The value within the mode's table. It is forwarded unchanged, so the 1V/A option is sent
        /// as mode 2 with 1000, not 1.
        /// </summary>
        private int _Atenuacao;
        public int Atenuacao
        {
            get
            {
                return _Atenuacao;
            }
            set
            {
                ChangeProperty(ref _Atenuacao, value);
            }
        }

        /// <summary>
        /// The option to highlight. Each handler and retornaBotao set it, and it is left unchanged
        /// when the mode and value pair matches no option.
        /// </summary>
        private BotaoAtenuacao _Botao;
        public BotaoAtenuacao Botao
        {
            get
            {
                return _Botao;
            }
            set
            {
                ChangeProperty(ref _Botao, value);
            }
        }

        private AsyncDelegateCommand _Atenuacao1xCommand;
        public AsyncDelegateCommand Atenuacao1xCommand
        {
            get
            {
                return _Atenuacao1xCommand;
            }
            set
            {
                ChangeProperty(ref _Atenuacao1xCommand, value);
            }
        }

        private AsyncDelegateCommand _Atenuacao10xCommand;
        public AsyncDelegateCommand Atenuacao10xCommand
        {
            get
            {
                return _Atenuacao10xCommand;
            }
            set
            {
                ChangeProperty(ref _Atenuacao10xCommand, value);
            }
        }

        private AsyncDelegateCommand _Atenuacao20xCommand;
        public AsyncDelegateCommand Atenuacao20xCommand
        {
            get
            {
                return _Atenuacao20xCommand;
            }
            set
            {
                ChangeProperty(ref _Atenuacao20xCommand, value);
            }
        }

        private AsyncDelegateCommand _Atenuacao10000xCommand;
        public AsyncDelegateCommand Atenuacao10000xCommand
        {
            get
            {
                return _Atenuacao10000xCommand;
            }
            set
            {
                ChangeProperty(ref _Atenuacao10000xCommand, value);
            }
        }
        
        private AsyncDelegateCommand _Atenuacao1mVACommand;
        public AsyncDelegateCommand Atenuacao1mVACommand
        {
            get
            {
                return _Atenuacao1mVACommand;
            }
            set
            {
                ChangeProperty(ref _Atenuacao1mVACommand, value);
            }
        }

        private AsyncDelegateCommand _Atenuacao10mVACommand;
        public AsyncDelegateCommand Atenuacao10mVACommand
        {
            get
            {
                return _Atenuacao10mVACommand;
            }
            set
            {
                ChangeProperty(ref _Atenuacao10mVACommand, value);
            }
        }

        private AsyncDelegateCommand _Atenuacao100mVACommand;
        public AsyncDelegateCommand Atenuacao100mVACommand
        {
            get
            {
                return _Atenuacao100mVACommand;
            }
            set
            {
                ChangeProperty(ref _Atenuacao100mVACommand, value);
            }
        }

        private AsyncDelegateCommand _Atenuacao1VACommand;
        public AsyncDelegateCommand Atenuacao1VACommand
        {
            get
            {
                return _Atenuacao1VACommand;
            }
            set
            {
                ChangeProperty(ref _Atenuacao1VACommand, value);
            }
        }

        private AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get
            {
                return _CancelarCommand;
            }
            set
            {
                ChangeProperty(ref _CancelarCommand, value);
            }
        }

        #endregion

        #region Constructor

        public OscDialogoAtenuacaoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // Each command wraps a handler that finishes synchronously; these four cover mode 1
            // with values 1, 10, 20 and 10000.
            Atenuacao1xCommand = new AsyncDelegateCommand(OnAtenuacao1x);
            Atenuacao10xCommand = new AsyncDelegateCommand(OnAtenuacao10x);
            Atenuacao20xCommand = new AsyncDelegateCommand(OnAtenuacao20x);
            Atenuacao10000xCommand = new AsyncDelegateCommand(OnAtenuacao10000x);

            // These four cover mode 2 with values 1, 10, 100 and 1000.
            Atenuacao1mVACommand = new AsyncDelegateCommand(OnAtenuacao1mVA);
            Atenuacao10mVACommand = new AsyncDelegateCommand(OnAtenuacao10mVA);
            Atenuacao100mVACommand = new AsyncDelegateCommand(OnAtenuacao100mVA);
            Atenuacao1VACommand = new AsyncDelegateCommand(OnAtenuacao1VA);
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The properties are set before retornaBotao, because it reads AtenuacaoModo and
        /// Atenuacao, and before ShowView, so the view opens on the current setting. Example: mode
        /// 2 with value 100 highlights Atenuacao_100mV_A. Picks made while the dialog is open are
        /// applied at once, not returned.
        /// </summary>
        public Task ShowAsync(string titulo, int atenuacaoModo, int atenuacao)
        {
            Titulo = titulo;
            AtenuacaoModo = atenuacaoModo;
            Atenuacao = atenuacao;
            retornaBotao();
            // Passes true to ShowView and returns its task; no result value is carried back to the
            // caller.
            return ShowView(true);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// All three properties are set before AtualizaAtenuacao, which reads AtenuacaoModo and
        /// Atenuacao. The dialog stays open after the update.
        /// </summary>
        private Task OnAtenuacao1x()
        {
            AtenuacaoModo = 1;
            Atenuacao = 1;
            Botao = BotaoAtenuacao.Atenuacao_1x;
            
            AtualizaAtenuacao();
            return Task.CompletedTask;
        }
        private Task OnAtenuacao10x()
        {
            AtenuacaoModo = 1;
            Atenuacao = 10;
            Botao = BotaoAtenuacao.Atenuacao_10x;

            AtualizaAtenuacao();
            return Task.CompletedTask;
        }
        private Task OnAtenuacao20x()
        {
            AtenuacaoModo = 1;
            Atenuacao = 20;
            Botao = BotaoAtenuacao.Atenuacao_20x;

            AtualizaAtenuacao();
            return Task.CompletedTask;
        }
        private Task OnAtenuacao10000x()
        {
            AtenuacaoModo = 1;
            Atenuacao = 10000;
            Botao = BotaoAtenuacao.Atenuacao_10000x;

            AtualizaAtenuacao();
            return Task.CompletedTask;
        }

        /// <summary>
        /// First of the mode 2 handlers; Atenuacao counts in mV/A, so 1mV/A is sent as 1.
        /// </summary>
        private Task OnAtenuacao1mVA()
        {
            AtenuacaoModo = 2;
            Atenuacao = 1;
            Botao = BotaoAtenuacao.Atenuacao_1mV_A;

            AtualizaAtenuacao();
            return Task.CompletedTask;
        }
        private Task OnAtenuacao10mVA()
        {
            AtenuacaoModo = 2;
            Atenuacao = 10;
            Botao = BotaoAtenuacao.Atenuacao_10mV_A;

            AtualizaAtenuacao();
            return Task.CompletedTask;
        }
        private Task OnAtenuacao100mVA()
        {
            AtenuacaoModo = 2;
            Atenuacao = 100;
            Botao = BotaoAtenuacao.Atenuacao_100mV_A;

            AtualizaAtenuacao();
            return Task.CompletedTask;
        }
        private Task OnAtenuacao1VA()
        {
            AtenuacaoModo = 2;
            // 1V/A is sent as 1000 in mode 2, the same case that retornaBotao maps back to
            // Atenuacao_1V_A.
            Atenuacao = 1000;
            Botao = BotaoAtenuacao.Atenuacao_1V_A;

            AtualizaAtenuacao();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only this command closes the view; picks made earlier have already been forwarded and
        /// are not undone.
        /// </summary>
        private Task OnCancelar()
        {
            CloseView();
            return Task.CompletedTask;
        }
        /// <summary>
        /// Reverses the option handlers by mapping a mode and value pair back to its button.
        /// Example: mode 1 with 20 gives Atenuacao_20x, while mode 1 with 100 matches no case, so
        /// Botao keeps whatever it held before.
        /// </summary>
        private void retornaBotao()
        {
            if (AtenuacaoModo == 1)
            {
                switch (Atenuacao)
                {
                    case 1:
                        {
                            Botao = BotaoAtenuacao.Atenuacao_1x;
                            break;
                        }
                    case 10:
                        {
                            Botao = BotaoAtenuacao.Atenuacao_10x;
                            break;
                        }
                    case 20:
                        {
                            Botao = BotaoAtenuacao.Atenuacao_20x;
                            break;
                        }
                    case 10000:
                        {
                            Botao = BotaoAtenuacao.Atenuacao_10000x;
                            break;
                        }
                }
            }
            else
            {
                // Reached for any mode other than 1, including 0 or negative values.
                switch (Atenuacao)
                {
                    case 1:
                        {
                            Botao = BotaoAtenuacao.Atenuacao_1mV_A;
                            break;
                        }
                    case 10:
                        {
                            Botao = BotaoAtenuacao.Atenuacao_10mV_A;
                            break;
                        }
                    case 100:
                        {
                            Botao = BotaoAtenuacao.Atenuacao_100mV_A;
                            break;
                        }
                    case 1000:
                        {
                            Botao = BotaoAtenuacao.Atenuacao_1V_A;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Forwards the current pair to OsciloscopioPresenter, which is looked up through
        /// Aplicativo on each call.
        /// </summary>
        private void AtualizaAtenuacao()
        {
            // When AsyncLock returns false, the forward is skipped, even though this presenter's
            // properties already hold the new pick.
            if (!AsyncLock(guardKey))
                return;
            
            try
            {
                Aplicativo.GetPresenter<OsciloscopioPresenter>().AtualizaAtenuacao(AtenuacaoModo, Atenuacao);
            }
            finally
            {
                // Released in finally so that an exception from the forwarding call does not leave
                // the key held and block later picks.
                AsyncRelease(guardKey);                
            }            
        }
        #endregion
    }
}
