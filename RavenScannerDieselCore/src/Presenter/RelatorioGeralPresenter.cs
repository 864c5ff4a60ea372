/*
 * Runs a fault report for a chosen vehicle model over the Bluetooth scanner. It checks each system
 * of the model and groups the fault codes they report by system type, so the report can be shown,
 * cleared and shared as a PDF. Show loads the model and sets Status to Inicial.
 * GerarRelatorioCommand first checks whether a firmware update is required, then runs
 * VerificarFalhas, which calls VerificaFalhas for each system in turn and fills the per-type
 * dictionaries. ExcluirFalhasCommand repeats that sweep with clearing turned on, and
 * OnCompartilhar builds the PDF from the same dictionaries. Status gates each handler, so the
 * order is Show, then generation, then clearing or sharing.
 */
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Model.RelatorioGeral;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Presenter.Testes;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class RelatorioGeralPresenter : BaseXFPresenter<IRelatorioGeralView>
    {
        private RelatorioGeralStatus _Status;
        /// <summary>
        /// Status moves Inicial → Gerando → ExibindoFalhas, ExibindoFalhas → Excluindo →
        /// ExibindoFalhas, and to Compartilhando and back. The setter re-raises CancelarCommand's
        /// check because that check depends on Status.
        /// </summary>
        public RelatorioGeralStatus Status { get => _Status; set { ChangeProperty(ref _Status, value); CancelarCommand.RaiseCanExecuteChanged(); } }
        public AsyncDelegateCommand CancelarCommand { get => _CancelarCommand; set => ChangeProperty(ref _CancelarCommand, value); }
        public AsyncDelegateCommand GerarRelatorioCommand { get => _GerarRelatorioCommand; set => ChangeProperty(ref _GerarRelatorioCommand, value); }
        public AsyncDelegateCommand CompartilharCommand { get => _CompartilharCommand; set => ChangeProperty(ref _CompartilharCommand, value); }
        public AsyncDelegateCommand ExibirCompartilharCommand { get => _ExibirCompartilharCommand; set => ChangeProperty(ref _ExibirCompartilharCommand, value); }
        public AsyncDelegateCommand ExcluirFalhasCommand { get => _ExcluirFalhasCommand; set => ChangeProperty(ref _ExcluirFalhasCommand, value); }
        public Modelo Modelo { get => _Modelo; set => ChangeProperty(ref _Modelo, value); }
        public string Mensagem { get => _Mensagem; set => ChangeProperty(ref _Mensagem, value); }
        public string PlacaVeiculo { get => _PlacaVeiculo; set => ChangeProperty(ref _PlacaVeiculo, value); }
        public string KM { get => _KM; set => ChangeProperty(ref _KM, value); }
        public List<Raven.ScannerDiesel.Core.Model.RelatorioGeral.Sistema> Relatorio { get => _Relatorio; set => ChangeProperty(ref _Relatorio, value); }
        /// <summary>
        /// Set by Show. It decides where OnCancelar navigates, and it is passed back to Show in the
        /// firmware-update callback.
        /// </summary>
        private bool sistemaRecente;
        /// <summary>
        /// Plate and KM survive repeated Show calls for the same model. They go into the PDF file
        /// name and the vehicle identification block.
        /// </summary>
        private string _PlacaVeiculo = "";
        private string _KM = "";
        public RelatorioGeralPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // Cached because both the GerarRelatorio gate and every protocol call in
            // VerificaFalhas go through it.
            btService = this.Aplicativo.GetService<BluetoothService>();

            // Cancel is refused while Gerando or Excluindo, so the screen cannot be left in the
            // middle of a sweep.
            CancelarCommand = new AsyncDelegateCommand(OnCancelar, () => Status != RelatorioGeralStatus.Gerando && Status != RelatorioGeralStatus.Excluindo);
            // Generation is allowed only while the scanner is in ModoOperacao.Normal.
            // BluetoothEvents_ModoOperacaoChanged re-evaluates this whenever the mode changes.
            GerarRelatorioCommand = new AsyncDelegateCommand(OnGerarRelatorio, () => btService.ModoOperacao == ModoOperacao.Normal);
            CompartilharCommand = new AsyncDelegateCommand(OnCompartilhar);
            ExibirCompartilharCommand = new AsyncDelegateCommand(OnExibirCompartilhar);
            // Clearing is disabled once the last sweep found a fault code from
            // FalhasPresenter.ErrosEEPROM.
            ExcluirFalhasCommand = new AsyncDelegateCommand(OnExcluirFalhas, () => !ErroEEPROM);

            Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged += BluetoothEvents_ModoOperacaoChanged;
        }
        /// <summary>
        /// Only switches to Compartilhando. OnCompartilhar or OnCancelar later returns the state to
        /// ExibindoFalhas.
        /// </summary>
        private Task OnExibirCompartilhar()
        {
            Status = RelatorioGeralStatus.Compartilhando;
            return Task.CompletedTask;
        }
        private void BluetoothEvents_ModoOperacaoChanged(object sender, EventArgs e)
        {
            GerarRelatorioCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Acts only while a report is shown. Otherwise the command does nothing.
        /// </summary>
        private async Task OnExcluirFalhas()
        {
            if (this.Status != RelatorioGeralStatus.ExibindoFalhas)
                return;

            Mensagem = "";
            Status = RelatorioGeralStatus.Excluindo;

            bool erroVerificando = false;

            try
            {
                // Reruns the whole sweep with excluirFalhas set, so each system is cleared and
                // then listed again. A fatal result sends the screen back to Inicial.
                var sucesso = await VerificarFalhas(true);
                if (!sucesso)
                    erroVerificando = true;
            }
            finally
            {
                // If VerificarFalhas throws, erroVerificando is still false. The finally then
                // restores ExibindoFalhas before the exception propagates.
                Status = erroVerificando ? RelatorioGeralStatus.Inicial : RelatorioGeralStatus.ExibindoFalhas;
            }
        }
        private async Task OnGerarRelatorio()
        {
            // Generation starts only from Inicial, which Show sets. Repeated taps while Gerando do
            // nothing.
            if (this.Status != RelatorioGeralStatus.Inicial)
                return;

            Mensagem = "";
            Status = RelatorioGeralStatus.Gerando;

            bool erroVerificando = false;

            try
            {
                // The callback handed to the firmware presenter calls Show with the current Modelo
                // and sistemaRecente. When an update is required, no sweep runs and Status returns
                // to Inicial.
                var requerAtualizacao = await this.Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>().VerificaRequerAtualizacao(() => Show(Modelo, sistemaRecente));
                if (requerAtualizacao)
                {
                    erroVerificando = true;
                    return;
                }

                var sucesso = await VerificarFalhas(false);
                if (!sucesso)
                    erroVerificando = true;
            }
            finally
            {
                Status = erroVerificando ? RelatorioGeralStatus.Inicial : RelatorioGeralStatus.ExibindoFalhas;
            }
        }
        /// <summary>
        /// Returns false only when some system reports ErroFatal. The per-type fields are rebuilt
        /// on each run, and OnCompartilhar reads whatever the latest run left in them.
        /// </summary>
        private async Task<bool> VerificarFalhas(bool excluirFalhas)
        {
            // System types are sorted by name and deduplicated. Distinct keeps the first
            // occurrence, so the sorted order carries over to the screen and the PDF.
            tiposSistema = Modelo.Sistemas.OrderBy(s => s.TipoSistema.Nome).Select(s => s.TipoSistema).Distinct().ToList();

            sistemasPorTipo = new Dictionary<TipoSistema, List<string>>();
            falhasPorTipo = new Dictionary<TipoSistema, List<Falha>>();
            resultados = new Dictionary<TipoSistema, ResultadoVerificacao>();

            var strings = this.Aplicativo.GetService<IStringsService>();

            // Reset here so a previous EEPROM fault does not keep clearing disabled after a new
            // sweep.
            ErroEEPROM = false;
            foreach (var tipo in tiposSistema)
            {
                this.Mensagem = strings.GetString(excluirFalhas ? "relatorioGeral_excluindoFalhas" : "relatorioGeral_verificando", tipo.Nome);
                var falhas = new List<Falha>();
                var nomesSistemas = new List<string>();

                falhasPorTipo.Add(tipo, falhas);
                sistemasPorTipo.Add(tipo, nomesSistemas);
                // Each type starts as ErroConectar and becomes Ok as soon as any one of its
                // systems connects and lists. Example: systems A (ErroConectar) and B (Ok) give Ok
                // with names ["B"].
                resultados.Add(tipo, ResultadoVerificacao.ErroConectar);

                var sistemasTipo = Modelo.Sistemas.Where(s => s.TipoSistema == tipo).ToList();
                foreach (var sistema in sistemasTipo)
                {
                    // All systems of one type share the same falhas list, so a fault reported by
                    // two of them is kept once.
                    var resultado = await VerificaFalhas(sistema, falhas, excluirFalhas);
                    // A fatal result stops the sweep at once. The remaining types are left out,
                    // ExcluirFalhasCommand is not re-raised, and Relatorio keeps its previous
                    // value.
                    if (resultado == ResultadoVerificacao.ErroFatal)
                        return false;
                    else if (resultado == ResultadoVerificacao.Ok)
                    {
                        resultados[tipo] = resultado;
                        nomesSistemas.Add(sistema.Nome);
                    }
                }

                if (falhas.Any(f => Testes.FalhasPresenter.ErrosEEPROM.Contains(f.Codigo)))
                    ErroEEPROM = true;
            }

            // Re-evaluates the clearing command now that ErroEEPROM reflects this sweep.
            ExcluirFalhasCommand.RaiseCanExecuteChanged();

            Mensagem = strings.GetString("relatorioGeral_gerandoRelatorio");
            var relatorio = new List<Raven.ScannerDiesel.Core.Model.RelatorioGeral.Sistema>();
            foreach (var tipo in tiposSistema)
            {
                var s = new Raven.ScannerDiesel.Core.Model.RelatorioGeral.Sistema();

                // Names the systems that answered. Example: type "Freio" with systems "A" and "B"
                // connecting gives "Freio: A/B", while a type where nothing connected shows just
                // "Freio".
                if (sistemasPorTipo[tipo].Any())
                    s.Nome = tipo.Nome + ": " + string.Join("/", sistemasPorTipo[tipo]);
                else
                    s.Nome = tipo.Nome;

                // ErroConectar appears only when no system of the type returned Ok. Otherwise the
                // fault count chooses between FalhasEncontradas and SemFalhas.
                if (resultados[tipo] == ResultadoVerificacao.ErroConectar)
                    s.Status = StatusSistema.ErroConectar;
                else
                    s.Status = falhasPorTipo[tipo].Count > 0 ? StatusSistema.FalhasEncontradas : StatusSistema.SemFalhas;

                s.Falhas = falhasPorTipo[tipo];
                relatorio.Add(s);
            }

            // Status is switched to ExibindoFalhas before the report list is assigned, with a 10
            // ms yield between them. After assigning the list, the view is scrolled to the top.
            // The callers' finally blocks set Status again afterwards.
            Status = RelatorioGeralStatus.ExibindoFalhas;

            await Task.Delay(10);

            Relatorio = relatorio;
            View.ScrollToTop();
            return true;
        }
        private Task OnCompartilhar()
        {
            var strings = this.Aplicativo.GetService<IStringsService>();
            var settings = this.Aplicativo.GetService<SettingsService>();

            // The file is the app prefix, today's date and, if a plate was entered, "_" plus the
            // plate with spaces turned into underscores. Example: plate "ABC 1234" gives
            // "scannerdiesel_<yyyyMMdd>_ABC_1234.pdf".
            string nome = $"{(settings.App == TipoApp.Scanner3 ? "scanner3" : "scannerdiesel")}_{DateProvider.Now:yyyyMMdd}{(string.IsNullOrWhiteSpace(PlacaVeiculo) ? "" : "_" + PlacaVeiculo.Replace(" ", "_"))}.pdf";
            var path = Path.Combine(this.Aplicativo.GetService<IDispositivoService>().CachePath, "relatorios");

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            var file = Path.Combine(path, nome);
            // FileMode.Create truncates an existing file of the same name, so sharing again on the
            // same day with the same plate overwrites the earlier PDF.
            var fileStream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            var relatorio = new RelatorioGeralFalhas(fileStream);

            relatorio.WriteDadosOficina(settings.NomeOficina, settings.EnderecoOficina, settings.CidadeOficina, settings.EstadoOficina, settings.TelefoneOficina);
            // Model fields are null-propagated, so a missing Montadora or Modelo passes null
            // instead of throwing.
            relatorio.WriteIdentificacaoVeiculo(Modelo?.Montadora?.Nome, Modelo?.NomeMotor, Modelo?.AnoExibicao, string.IsNullOrWhiteSpace(PlacaVeiculo) ? "" : PlacaVeiculo, KM);

            foreach (var tipo in tiposSistema)
            {
                string nomeTipo = tipo.Nome;
                if (sistemasPorTipo[tipo].Any())
                    nomeTipo = tipo.Nome + ": " + string.Join("/", sistemasPorTipo[tipo]);

                // Uses the same joined "type: systems" name as the on-screen report. The flag is
                // true only for types where at least one system connected.
                relatorio.WriteFalhas(falhasPorTipo[tipo], nomeTipo, resultados[tipo] == ResultadoVerificacao.Ok);
            }
            relatorio.EndReport();
            this.Aplicativo.GetService<IDispositivoService>().CompartilharArquivo(file, "Enviar Relatório", false);
            Status = RelatorioGeralStatus.ExibindoFalhas;
            return Task.CompletedTask;
        }
        /// <summary>
        /// Ok means the system connected and its faults were listed. ErroConectar marks only this
        /// system as unreadable and lets the sweep go on. ErroFatal ends the whole sweep after a
        /// dialog has been shown.
        /// </summary>
        public enum ResultadoVerificacao
        {
            Ok, ErroConectar, ErroFatal
        }
        AsyncDelegateCommand _CancelarCommand;
        AsyncDelegateCommand _GerarRelatorioCommand;
        AsyncDelegateCommand _CompartilharCommand;
        AsyncDelegateCommand _ExibirCompartilharCommand;
        AsyncDelegateCommand _ExcluirFalhasCommand;
        Modelo _Modelo;
        string _Mensagem;
        List<Raven.ScannerDiesel.Core.Model.RelatorioGeral.Sistema> _Relatorio;

        BluetoothService btService;
        /// <summary>
        /// Per-sweep state written by VerificarFalhas and read later by OnCompartilhar to build the
        /// PDF.
        /// </summary>
        List<TipoSistema> tiposSistema;
        Dictionary<TipoSistema, List<string>> sistemasPorTipo;
        Dictionary<TipoSistema, List<Falha>> falhasPorTipo;
        Dictionary<TipoSistema, ResultadoVerificacao> resultados;
        /// <summary>
        /// True when the last sweep found an EEPROM-related fault code. It disables
        /// ExcluirFalhasCommand.
        /// </summary>
        private bool ErroEEPROM;

        /// <summary>
        /// Runs one system end to end: start its firmware, select the system, connect, optionally
        /// clear, list faults, then disconnect. Faults are appended to falhasDetectadas, which the
        /// caller shares across one system type.
        /// </summary>
        private async Task<ResultadoVerificacao> VerificaFalhas(Dados.Sistema sistema, List<Falha> falhasDetectadas, bool excluirFalhas)
        {
            var falhasService = Aplicativo.GetService<FalhasService>();

            // Faz o trabalho que demora em segundo plano
            var t = Task.Factory.StartNew(() => falhasService.CarregarFalhas(sistema), TaskCreationOptions.LongRunning);

            var blueService = this.btService;
            var settings = this.Aplicativo.GetService<SettingsService>();
            var strings = this.Aplicativo.GetService<IStringsService>();

            // Legacy hardware looks up the system code by NomeEnumLegado, newer hardware by
            // NomeEnum. A null code is handled only for Scanner3 on legacy hardware.
            string codigoSistema = Kernel.Dados.Instance.GetCodigoSistema(FirmwareVersion.HardwareLegado ? sistema.NomeEnumLegado : sistema.NomeEnum);
            if (settings.App == TipoApp.Scanner3 && codigoSistema == null && FirmwareVersion.HardwareLegado)
            {
                await Task.Delay(3000);

                await MostrarErroHardware();
                return ResultadoVerificacao.ErroFatal;
            }

            // Firmware start runs while CarregarFalhas is still working on the background task.
            var inicia = await blueService.Protocolo.IniciaFirmwareSistema(sistema);
            if (inicia != IniciaFirmwareSistemaResult.Ok)
            {
                await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroGenerico"));
                return ResultadoVerificacao.ErroFatal;
            }

            // The fault data must be loaded before the system is selected, so the background load
            // is awaited here.
            await t;

            var r = await blueService.Protocolo.SetarSistemaExAsync(codigoSistema);
            // Every SetarSistema error except ErroVersaoHardwareIncompativel ends the sweep.
            // Results not listed, including Ok, fall through to connecting. On non-legacy
            // hardware, each error path calls ArquivoInterromper before its dialog.
            switch (r)
            {
                case SetarSistemaResult.ErroBT:
                    await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroGenerico"));
                    return ResultadoVerificacao.ErroFatal;
                case SetarSistemaResult.ErroSistemaInexistente:
                    // On Scanner3 with legacy hardware, only the hardware error prompt is shown.
                    // Otherwise the generic "system does not exist" message appears.
                    if (settings.App == TipoApp.Scanner3 && FirmwareVersion.HardwareLegado)
                        await MostrarErroHardware();
                    else
                    {
                        if (!FirmwareVersion.HardwareLegado)
                            await blueService.Protocolo.ArquivoInterromper();

                        await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_SistemaInexistente"));
                    }
                    return ResultadoVerificacao.ErroFatal;
                case SetarSistemaResult.ErroSistemaNaoLiberado:
                    if (!FirmwareVersion.HardwareLegado)
                        await blueService.Protocolo.ArquivoInterromper();

                    // Scanner3 shows the group number from the first injection system of the
                    // model. Example: if its first group's NomeUrl is "12", the message shows 12.
                    // If the model has no injection system, the current system's first group is
                    // used.
                    if (settings.App == TipoApp.Scanner3)
                    {
                        var s = sistema;

                        if (!s.TipoSistema.Injecao)
                        {
                            s = Modelo.Sistemas.FirstOrDefault(x => x.TipoSistema.Injecao);
                        }

                        int grupo = int.Parse(s != null ? s.Grupos.First().NomeUrl : sistema.Grupos.First().NomeUrl);
                        await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(
                            string.Format(strings.GetString("conectar_SistemaNaoLiberado"), grupo));
                    }
                    else
                    {
                        // Other apps offer to open synchronisation. Either answer still ends the
                        // sweep.
                        var confirmar = await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("conectar_bloqueadoVencimento"));
                        if (confirmar == RespostaDialogoConfirmacao.Sim)
                        {
                            await this.Aplicativo.GetPresenter<AtualizacaoLiberacao.SincronizacaoScannerPresenter>().Show();
                        }
                    }
                    return ResultadoVerificacao.ErroFatal;
                case SetarSistemaResult.ErroDefeitoInterno:
                    if (!FirmwareVersion.HardwareLegado)
                        await blueService.Protocolo.ArquivoInterromper();

                    await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_DefeitoInterno"));
                    return ResultadoVerificacao.ErroFatal;
                // Hardware version mismatch is not fatal. The type is only marked as not
                // connected, and the sweep moves to the next system.
                case SetarSistemaResult.ErroVersaoHardwareIncompativel:
                    if (!FirmwareVersion.HardwareLegado)
                        await blueService.Protocolo.ArquivoInterromper();

                    return ResultadoVerificacao.ErroConectar;
                case SetarSistemaResult.ErroSincronizacao:
                    if (!FirmwareVersion.HardwareLegado)
                        await blueService.Protocolo.ArquivoInterromper();

                    var confirmarSinc = await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("conectar_requerSincronizacao"));
                    if (confirmarSinc == RespostaDialogoConfirmacao.Sim)
                    {
                        await this.Aplicativo.GetPresenter<AtualizacaoLiberacao.SincronizacaoScannerPresenter>().Show();
                    }
                    return ResultadoVerificacao.ErroFatal;
                // Handled exactly like ErroSistemaNaoLiberado.
                case SetarSistemaResult.ErroBloqueado:
                    if (!FirmwareVersion.HardwareLegado)
                        await blueService.Protocolo.ArquivoInterromper();

                    if (settings.App == TipoApp.Scanner3)
                    {
                        var s = sistema;

                        if (!s.TipoSistema.Injecao)
                        {
                            s = Modelo.Sistemas.FirstOrDefault(x => x.TipoSistema.Injecao);
                        }

                        int grupo = int.Parse(s != null ? s.Grupos.First().NomeUrl : sistema.Grupos.First().NomeUrl);
                        await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(
                            string.Format(strings.GetString("conectar_SistemaNaoLiberado"), grupo));
                    }
                    else
                    {
                        var confirmar = await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("conectar_bloqueadoVencimento"));
                        if (confirmar == RespostaDialogoConfirmacao.Sim)
                        {
                            await this.Aplicativo.GetPresenter<AtualizacaoLiberacao.SincronizacaoScannerPresenter>().Show();
                        }
                    }
                    return ResultadoVerificacao.ErroFatal;
            }

            var funcoes = new Result<FuncoesSuportadas>();
            // ConectarAsync fills funcoes with the functions the system supports. The connection
            // is checked for the Falha function further down.
            var conectou = await blueService.Protocolo.ConectarAsync(funcoes);
            try
            {
                // Any result other than Ok interrupts on non-legacy hardware and returns
                // ErroConectar. The three named cases behave the same as default.
                switch (conectou)
                {
                    case ConectarResult.ErroCanalEmCurto:
                    case ConectarResult.ErroFalhaConectar:
                    case ConectarResult.ErroIgnicaoDesligada:
                        if (!FirmwareVersion.HardwareLegado)
                            await blueService.Protocolo.ArquivoInterromper();

                        return ResultadoVerificacao.ErroConectar;
                    default:
                        if (!FirmwareVersion.HardwareLegado)
                            await blueService.Protocolo.ArquivoInterromper();

                        return ResultadoVerificacao.ErroConectar;
                    case ConectarResult.Ok:
                        break;
                }
            }
            finally
            {
                // The finally runs on failed connections too, so usage statistics record every
                // attempt with its ConectarResult. The CodigoECU bit is reported as the injection
                // flag.
                if (!Aplicativo.ModoSimulador && !FirmwareVersion.HardwareLegado)
                {
                    bool sistemaInjecao = (funcoes.Value & FuncoesSuportadas.CodigoECU) == FuncoesSuportadas.CodigoECU;
                    var statsGuid = await Aplicativo.GetService<EstatisticasService>().RegistraUsoSistemaECU(sistema, Modelo, conectou, sistemaInjecao, true);
                }
            }

            try
            {
                // A system that does not support fault reading counts as not connected, but the
                // finally below still disconnects it.
                if ((funcoes.Value & FuncoesSuportadas.Falha) != FuncoesSuportadas.Falha)
                    return ResultadoVerificacao.ErroConectar;

                // Clearing happens before listing, so the list shows what remains after the clear.
                if (excluirFalhas)
                    await blueService.Protocolo.ExcluirFalhasAsync();

                Result<List<Falha>> falhas = new Result<List<Falha>>();
                var listar = await blueService.Protocolo.ListarFalhasAsync(falhas);

                if (listar == ListarFalhasResult.Ok)
                {
                    foreach (var f in falhas.Value)
                    {
                        // Deduplicates on both Descricao and Codigo across all systems of the same
                        // type.
                        if (!falhasDetectadas.Any(d => d.Descricao == f.Descricao && d.Codigo == f.Codigo))
                        {
                            falhasDetectadas.Add(f);
                        }
                    }
                }

                // A failed listing adds nothing and marks this system as not connected.
                if (listar != ListarFalhasResult.Ok)
                    return ResultadoVerificacao.ErroConectar;

                falhas = null;
            }
            finally
            {
                // Disconnects, and on non-legacy hardware interrupts, on every exit after a
                // successful connect, including the early returns above.
                await blueService.Protocolo.DesconectarAsync();
                if (!FirmwareVersion.HardwareLegado)
                {
                    await blueService.Protocolo.ArquivoInterromper();
                }
            }

            return ResultadoVerificacao.Ok;
        }
        /// <summary>
        /// Offers the self-test after a hardware error. Either answer leaves the caller returning
        /// ErroFatal.
        /// </summary>
        private async Task MostrarErroHardware()
        {
            var strings = this.Aplicativo.GetService<IStringsService>();

            var confirmar = await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("conectar_ErroHardware"));
            if (confirmar == RespostaDialogoConfirmacao.Sim)
            {
                await this.Aplicativo.GetPresenter<AutoTestePresenter>().Show();
            }
        }
        private Task OnCancelar()
        {
            // In Compartilhando, Cancel only closes the sharing state and stays on the report.
            if (Status == RelatorioGeralStatus.Compartilhando)
            {
                Status = RelatorioGeralStatus.ExibindoFalhas;
                return Task.CompletedTask;
            }

            // Otherwise it leaves the screen: back to manufacturer selection when sistemaRecente
            // is set, or back to model selection.
            if (sistemaRecente)
                return this.Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().Show();
            return this.Aplicativo.GetPresenter<SelecionarModeloPresenter>().ShowBack();
        }
        public Task Show(Modelo modelo, bool sistemaRecente)
        {
            // Plate and KM are cleared only when a different model is shown, so returning to the
            // same model keeps what was typed.
            if (Modelo != modelo)
            {
                PlacaVeiculo = "";
                KM = "";
            }

            Status = RelatorioGeralStatus.Inicial;
            Modelo = modelo;
            // Clears the previous report. The per-type dictionaries keep their last contents until
            // the next sweep.
            Relatorio = null;
            this.sistemaRecente = sistemaRecente;

            return ShowView();
        }
    }
}
