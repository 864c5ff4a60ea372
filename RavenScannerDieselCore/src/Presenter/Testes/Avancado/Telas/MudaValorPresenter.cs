/*
 * Edits a bounded numeric value for an adjustment and sends it to the scanner. ProcessaComando
 * reads the title, unit, limits, step and a properties field from hex arguments, and that field
 * picks one of three modes. In the local mode steps are applied and clamped on the device. In the
 * checked mode each step first goes to the scanner and is applied locally only when the scanner
 * answers Ok. In the scanner mode each step goes to the scanner and the value it returns replaces
 * Valor. Continuar sends the final Valor over Bluetooth and shows the wait message.
 */
using System;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Services.Bluetooth;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas
{
    public class MudaValorPresenter : BaseXFSubViewPresenter<IMudaValorView>, IContinuarHandler
    {
        /// <summary>
        /// Both step commands use this one key, so a tap that arrives while AsyncLock refuses the
        /// key returns at once and is not queued.
        /// </summary>
        private const string IncrementarDecrementarLockKey = "Incrementar_Decrementar";

        private string _Titulo;
        public string Titulo
        {
            get { return _Titulo; }
            set { this.ChangeProperty(ref _Titulo, value); }
        }

        private string _ValorFormatado;
        public string ValorFormatado
        {
            get { return _ValorFormatado; }
            set { this.ChangeProperty(ref _ValorFormatado, value); }
        }

        private AsyncDelegateCommand _IncrementarCommand;
        public AsyncDelegateCommand IncrementarCommand
        {
            get { return _IncrementarCommand; }
            set { this.ChangeProperty(ref _IncrementarCommand, value); }
        }

        private AsyncDelegateCommand _DecrementarCommand;
        public AsyncDelegateCommand DecrementarCommand
        {
            get { return _DecrementarCommand; }
            set { this.ChangeProperty(ref _DecrementarCommand, value); }
        }

        /// <summary>
        /// The setter formats with unidade and casasDecimais, so ProcessaComando must have set them
        /// before Valor is assigned.
        /// </summary>
        private int _Valor;
        public int Valor
        {
            get { return _Valor; }
            set
            {
                _Valor = value;
                ValorFormatado = LeiturasHelper.FormataValor(value, unidade, casasDecimais);
            }
        }

        public AsyncDelegateCommand ContinuarCommand { get; set; }

        protected override ISubViewHost Host => Aplicativo.GetPresenter<EfetuarAjustePresenter>().View;

        public MudaValorPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            IncrementarCommand = new AsyncDelegateCommand(OnIncrementar);
            DecrementarCommand = new AsyncDelegateCommand(OnDecrementar);
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
        }

        /// <summary>
        /// The protocol call is not awaited, and the returned task is the one that shows the wait
        /// message.
        /// </summary>
        private Task OnContinuar()
        {
            var bt = Aplicativo.GetService<BluetoothService>();
            bt.Protocolo.AjusteMudaValor(Valor);
            return this.Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
        }

        /// <summary>
        /// The lock is released in finally, so the early returns and any exception from the
        /// Bluetooth call still free the key.
        /// </summary>
        private async Task OnIncrementar()
        {
            if (!AsyncLock(IncrementarDecrementarLockKey))
            {
                return;
            }
            try
            {
                if (notificaMudanca)
                {
                    var bt = Aplicativo.GetService<BluetoothService>();
                    // A Result is passed only in scanner mode; the protocol call fills it, and its
                    // value replaces Valor whatever status comes back.
                    var newValue = valorDoScanner ? new Result<int>() : null;
                    bool ok = await bt.Protocolo.AjusteSetIncAsync(newValue) == AjusteSetResult.Ok;
                    if (valorDoScanner)
                    {
                        Valor = newValue.Value;
                        return;
                    }
                    // In the checked mode, a step the scanner does not answer with Ok leaves Valor
                    // unchanged.
                    if (!ok)
                    {
                        return;
                    }
                }

                // The local step is clamped at the top: Valor 95, incremento 10 and valorMaximo
                // 100 give 105, which is cut to 100.
                int aux = Valor + incremento;
                if (aux > valorMaximo)
                {
                    aux = valorMaximo;
                }
                Valor = aux;
            }
            finally
            {
                AsyncRelease(IncrementarDecrementarLockKey);
            }
        }

        private async Task OnDecrementar()
        {
            if (!AsyncLock(IncrementarDecrementarLockKey))
            {
                return;
            }
            try
            {
                if (notificaMudanca)
                {
                    var bt = Aplicativo.GetService<BluetoothService>();
                    var newValue = valorDoScanner ? new Result<int>() : null;
                    bool ok = await bt.Protocolo.AjusteSetDecAsync(newValue) == AjusteSetResult.Ok;
                    if (valorDoScanner)
                    {
                        Valor = newValue.Value;
                        return;
                    }
                    if (!ok)
                    {
                        return;
                    }
                }

                // The local step is clamped at the bottom: Valor 3, incremento 5 and valorMinimo 0
                // give -2, which is raised to 0.
                int aux = Valor - incremento;
                if (aux < valorMinimo)
                {
                    aux = valorMinimo;
                }
                Valor = aux;
            }
            finally
            {
                AsyncRelease(IncrementarDecrementarLockKey);
            }
        }

        public Task Show()
        {
            return ShowView();
        }

        /// <summary>
        /// Filled by ProcessaComando from the hex arguments; the local steps and the Valor setter
        /// read them.
        /// </summary>
        int unidade;
        int casasDecimais;
        int valorMinimo;
        int valorMaximo;
        int incremento;

        /// <summary>
        /// notificaMudanca sends every step to the scanner, and valorDoScanner also takes the new
        /// value from the scanner's reply.
        /// </summary>
        bool notificaMudanca;
        bool valorDoScanner;

        /// <summary>
        /// The arguments are split on '_': args[1] is the title number, args[2] the unit, args[3]
        /// and args[4] the limits, args[5] the step or decimals, and args[6] is optional. Valor
        /// itself is not set here.
        /// </summary>
        public void ProcessaComando(string Argumentos)
        {
            var args = Argumentos.Split('_');
            // A missing args[6] counts as 0, which selects the local mode.
            var propriedades = args.Length > 6 ? Convert.ToInt32(args[6], 16) : 0;

            // Only the low three bits count: 1 selects the checked mode and 2 the scanner mode, so
            // "0A" gives 10 & 7 = 2, the scanner mode. Any other result keeps the steps local.
            var valorChk = (propriedades & 0x07) == 1;
            var valorScanner = (propriedades & 0x07) == 2;

            Titulo = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(args[1], 16).ToString();
            unidade = Convert.ToInt32(args[2], 16);
            valorMinimo = Convert.ToInt32(args[3], 16);
            valorMaximo = Convert.ToInt32(args[4], 16);
            // In scanner mode args[5] is read as the number of decimal places and the local step
            // is 0; otherwise args[5] is the step size and no decimals are shown.
            incremento = valorScanner ? 0 : Convert.ToInt32(args[5], 16);
            casasDecimais = valorScanner ? Convert.ToInt32(args[5], 16) : 0;

            notificaMudanca = valorChk || valorScanner;
            valorDoScanner = valorScanner;
        }
    }
}
