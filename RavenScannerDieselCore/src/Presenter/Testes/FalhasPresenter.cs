/*
 * Shows a control unit's fault list inside the tests menu and keeps it in step with the scanner.
 * Show stores the system, opens the view and then reads the faults. Reading and erasing both go
 * through Executar, which retries on a busy kernel or a lost system and otherwise stops with an
 * error dialog. Codes the files don't know are saved for statistics after each successful read,
 * and the disconnect and reconnect notifications clear the list and read it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes;
using Raven.ScannerDiesel.Dados;
using Raven.ScannerDiesel.Dados.Estatisticas;

namespace Raven.ScannerDiesel.Core.Presenter.Testes
{
    /// <summary>
    /// Presenter of the fault list: reads the control unit's faults, erases them on request and
    /// opens a fault's freeze frame when the system has one.
    /// </summary>
    public class FalhasPresenter : BaseXFSubViewPresenter<IFalhasView>, INotifyDiconected, INotifyReconnected
    {
        /// <summary>
        /// Fault codes that report a damaged control unit memory; while one is listed the faults are
        /// not erased. The kernel table shipped here names none.
        /// </summary>
        public static readonly IList<string> ErrosEEPROM = new List<string>();

        private bool _Atualizando;
        /// <summary>
        /// Busy flag for the view; AtualizaFalhas and OnFreezeFrame set it and reset it in their
        /// finally blocks.
        /// </summary>
        public bool Atualizando { get => _Atualizando; set => ChangeProperty(ref _Atualizando, value); }

        private List<Falha> _Falhas;
        public List<Falha> Falhas
        {
            get => _Falhas;
            set
            {
                // PossuiFalhas is derived from Falhas, so its change is raised here too, and the
                // erase command is re-evaluated because its condition reads the list.
                ChangeProperty(ref _Falhas, value, nameof(Falhas), nameof(PossuiFalhas));
                ExcluirFalhasCommand.RaiseCanExecuteChanged();
            }
        }

        public bool PossuiFalhas => Falhas != null && Falhas.Count > 0;

        private bool _PossuiFreezeFrame;
        public bool PossuiFreezeFrame { get => _PossuiFreezeFrame; set => ChangeProperty(ref _PossuiFreezeFrame, value); }

        public AsyncDelegateCommand ExcluirFalhasCommand { get; }
        public AsyncDelegateCommand<string> FreezeFrameCommand { get; }

        private Sistema sistema;
        private DialogoConfirmarPresenter dialogoErroGenerico;

        protected override ISubViewHost Host => Aplicativo.GetPresenter<MenuTestesPresenter>().View;

        public FalhasPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // Erasing is allowed only with at least one fault listed and none of them in
            // ErrosEEPROM.
            ExcluirFalhasCommand = new AsyncDelegateCommand(OnExcluirFalhas, () => PossuiFalhas && !Falhas.Any(f => ErrosEEPROM.Contains(f.Codigo)));
            FreezeFrameCommand = new AsyncDelegateCommand<string>(OnFreezeFrame);
        }

        public async Task Show(Sistema Sistema, Modelo Modelo, Guid SessaoUso, bool PossuiFreezeFrame)
        {
            // When the lock is refused the call returns at once, and the finally below runs only
            // after a lock this call took.
            if (!AsyncLock())
                return;

            try
            {
                sistema = Sistema;
                this.PossuiFreezeFrame = PossuiFreezeFrame;
                // The previous system's list is cleared before the view appears, and the view is
                // shown before the read so the screen opens while the scanner answers.
                Falhas = null;
                await ShowView();
                await AtualizaFalhas();
            }
            finally
            {
                AsyncRelease();
            }
        }

        /// <summary>
        /// Runs a fault command until it gets an answer: a lost system is connected again and a busy
        /// kernel is freed by switching readings and actuators off. False when it gave up.
        /// </summary>
        private async Task<bool> Executar(Func<Task<int>> Comando)
        {
            var bt = Aplicativo.GetService<BluetoothService>();
            // The loop lasts only while the Bluetooth service is in normal mode; once that changes
            // it falls through to return false.
            while (bt.ModoOperacao == ModoOperacao.Normal)
            {
                // Results are compared as ints against ListarFalhasResult, so every command passed
                // in must use that numbering.
                var retorno = await Comando();
                if (retorno == (int)ListarFalhasResult.Ok)
                    return true;
                if (retorno == (int)ListarFalhasResult.Desconectou)
                    return false;
                if (retorno == (int)ListarFalhasResult.ErroKernelOcupado)
                {
                    // With readings and actuators off, the loop sends the command again.
                    await bt.Protocolo.DesativarTodasLeiturasAsync();
                    await bt.Protocolo.DesativarAtuadorAsync();
                }
                else if (retorno != (int)ListarFalhasResult.ErroNaoConectado || !await bt.Protocolo.ReconectarAsync(sistema))
                {
                    // Kept in the field while open so NotifyDisconnected can close it.
                    dialogoErroGenerico = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
                    await dialogoErroGenerico.ShowOk(Aplicativo.GetService<IStringsService>().GetString("conectar_ErroGenerico"));
                    dialogoErroGenerico = null;
                    return false;
                }
            }
            return false;
        }

        private async Task AtualizaFalhas()
        {
            Atualizando = true;
            try
            {
                var protocolo = Aplicativo.GetService<BluetoothService>().Protocolo;
                var falhas = new Result<List<Falha>>();
                // The Result holder is filled by the call and read only when Executar reports
                // success.
                if (await Executar(async () => (int)await protocolo.ListarFalhasAsync(falhas)))
                {
                    Falhas = falhas.Value;
                    RegistraFalhasDesconhecidas(falhas.Value.Where(f => f.Desconhecido));
                }
            }
            finally
            {
                Atualizando = false;
            }
        }

        /// <summary>
        /// Codes missing from the system's fault files are kept for the statistics upload of the
        /// main menu.
        /// </summary>
        private void RegistraFalhasDesconhecidas(IEnumerable<Falha> Desconhecidas)
        {
            // With no database or no unknown codes nothing is written.
            if (Aplicativo.Database == null || !Desconhecidas.Any())
                return;

            var settings = Aplicativo.GetService<SettingsService>();
            // One unit of work serves the whole batch; each FalhaDesconhecida is created attached
            // to it and all are saved by the single commit after the loop.
            using (var uow = new UnitOfWork(Aplicativo.Database.UserDataLayer))
            {
                foreach (var falha in Desconhecidas)
                {
                    new FalhaDesconhecida(uow)
                    {
                        Oid = Guid.NewGuid(),
                        Serial = settings.SerialScanner,
                        Codigo = falha.CodigoExibicao,
                        Sistema = sistema.NomeEnum,
                        DataAtualizacao = sistema.DataAtualizacao,
                        Data = DateProvider.Now,
                        DataOnline = DateProvider.VerificadoOnline,
                        VersaoApp = Aplicativo.GetType().Assembly.GetName().Version.ToString()
                    };
                }
                uow.CommitChanges();
            }
        }

        private async Task OnExcluirFalhas()
        {
            var protocolo = Aplicativo.GetService<BluetoothService>().Protocolo;
            // After a confirmed erase the list is read again so the view shows what the control
            // unit still reports.
            if (await Executar(async () => (int)await protocolo.ExcluirFalhasAsync()))
                await AtualizaFalhas();
        }

        private async Task OnFreezeFrame(string CodigoExibicao)
        {
            // The fault is found by its display code; a null list or an unknown code does nothing.
            var falha = Falhas?.FirstOrDefault(f => f.CodigoExibicao == CodigoExibicao);
            if (falha == null)
                return;

            Atualizando = true;
            DadosFreezeFrame dados;
            try
            {
                // The freeze frame reader is disposed as soon as it returns, and nothing here can
                // cancel it.
                using (var freezeFrame = new FreezeFrame(Aplicativo.GetService<BluetoothService>(), falha))
                    dados = await freezeFrame.Executar(CancellationToken.None);
            }
            finally
            {
                Atualizando = false;
            }

            // The dialog opens only when the freeze frame brought at least one reading.
            if (dados?.Leituras != null && dados.Leituras.Count > 0)
                await Aplicativo.GetPresenter<DialogoFreezeFramePresenter>().Show(falha.CodigoExibicao, dados.Leituras);
        }

        public void NotifyDisconnected()
        {
            // Clearing the list also makes PossuiFalhas false and disables erasing.
            Falhas = null;

            var dialog = dialogoErroGenerico;
            if (dialog != null)
            {
                dialog.Close();
                dialogoErroGenerico = null;
            }
        }

        public void NotifyReconnected()
        {
            // The read is started and not awaited.
            AtualizaFalhas();
        }
    }
}
