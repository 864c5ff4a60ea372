/*
 * Runs the fault report screen: Show clears the plate and KM fields, shows the view, then reads
 * the ECU identification (when asked) and the fault list over Bluetooth. OnCompartilhar writes
 * those readings into a PDF in the device cache, together with workshop and vehicle data, and
 * passes the file to the device's share call. Atualizando and dadosLidos decide when sharing is
 * enabled, so Show has to finish a successful read before a report can be generated. The plate and
 * KM typed for each report are saved in settings, which lets the next Show offer to repeat them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Dados;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF.Testes;
using System.IO;

namespace Raven.ScannerDiesel.Core.Presenter.Testes
{
    class RelatorioFalhasPresenter : BaseXFSubViewPresenter<IRelatorioFalhasView>
    {
        /// <summary>
        /// Null when the last Show was told there is no ECU code; a failed read leaves the list
        /// from an earlier Show in place.
        /// </summary>
        List<DadosECU> codigoEcu;
        List<Falha> falhas;
        Sistema sistema;
        Modelo modelo;

        protected override ISubViewHost Host => Aplicativo.GetPresenter<MenuTestesPresenter>().View;

        AsyncDelegateCommand _CompartilharCommand;
        public AsyncDelegateCommand CompartilharCommand
        {
            get { return _CompartilharCommand; }
            set { ChangeProperty(ref _CompartilharCommand, value); }
        }

        AsyncDelegateCommand _RepetirValoresCommand;
        public AsyncDelegateCommand RepetirValoresCommand
        {
            get { return _RepetirValoresCommand; }
            set { ChangeProperty(ref _RepetirValoresCommand, value); }
        }

        bool _Atualizando;
        public bool Atualizando
        {
            get { return _Atualizando; }
            set
            {
                ChangeProperty(ref _Atualizando, value);
                // Raising this on every change keeps the share button in step with the read and
                // PDF-generation phases, since its CanExecute depends on Atualizando.
                CompartilharCommand.RaiseCanExecuteChanged();
            }
        }

        string _PlacaVeiculo = "";
        public string PlacaVeiculo
        {
            get { return _PlacaVeiculo; }
            set { ChangeProperty(ref _PlacaVeiculo, value); }
        }
        string _KM = "";
        public string KM
        {
            get { return _KM; }
            set { ChangeProperty(ref _KM, value); }
        }

        bool permiteRepetirValores;
        /// <summary>
        /// Becomes true only after the fault list is read successfully, and is reset on every Show.
        /// </summary>
        bool dadosLidos;

        public RelatorioFalhasPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // Sharing needs a finished read and no read or PDF generation in progress.
            CompartilharCommand = new AsyncDelegateCommand(OnCompartilhar, () => !Atualizando && dadosLidos);
            RepetirValoresCommand = new AsyncDelegateCommand(OnRepetirValores, () => permiteRepetirValores);
        }

        private Task OnRepetirValores()
        {
            var setting = Aplicativo.GetService<SettingsService>();
            PlacaVeiculo = setting.UltimoValorPlacaRelatorio;
            KM = setting.UltimoValorKMRelatorio;
            return Task.CompletedTask;
        }

        async Task OnCompartilhar()
        {
            Atualizando = true;
            try
            {
                // Dá um pequeno delay para a mudança da propriedade Atualizando
                // Ser executada antes de iniciar a geração do PDF
                await Task.Delay(100);

                var setting = Aplicativo.GetService<SettingsService>();
                // Saving the typed values here is what lets the next Show enable
                // RepetirValoresCommand.
                setting.UltimoValorPlacaRelatorio = PlacaVeiculo;
                setting.UltimoValorKMRelatorio = KM;

                // For example, the diesel app with plate "ABC 1234" gives
                // "scannerdiesel_<yyyyMMdd>_ABC_1234.pdf". A blank plate adds no suffix, and
                // FileMode.Create overwrites any file with the same name.
                string arquivoTemp = $"{(setting.App == TipoApp.Scanner3 ? "scanner3" : "scannerdiesel")}_{DateProvider.Now:yyyyMMdd}" +
                    $"{(string.IsNullOrWhiteSpace(PlacaVeiculo) ? "" : ("_" + PlacaVeiculo.Replace(" ", "_")))}.pdf";
                var tmp = Path.Combine(Aplicativo.GetService<IDispositivoService>().CachePath, "relatorios");
                if (!Directory.Exists(tmp))
                {
                    Directory.CreateDirectory(tmp);
                }
                tmp = Path.Combine(tmp, arquivoTemp);
                var output = new FileStream(tmp, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                var rel = new RelatorioFalhas(output);
                rel.WriteDadosOficina(setting.NomeOficina,
                                      setting.EnderecoOficina,
                                      setting.CidadeOficina,
                                      setting.EstadoOficina,
                                      setting.TelefoneOficina);
                // modelo may be null and only yields null fields, but sistema is dereferenced
                // directly, so Show must have received one.
                rel.WriteIdentificacaoVeiculo(modelo?.Montadora?.Nome,
                                              modelo?.NomeMotor,
                                              modelo?.AnoExibicao,
                                              string.IsNullOrWhiteSpace(PlacaVeiculo) ? "" : PlacaVeiculo,
                                              sistema.TipoSistema.Nome,
                                              sistema.Nome,
                                              KM);
                if (codigoEcu != null)
                {
                    rel.WriteCodigoECU(codigoEcu);
                }
                rel.WriteFalhas(falhas);
                // EndReport is called after every section is written and before the path is handed
                // to the share call.
                rel.EndReport();
                Aplicativo.GetService<IDispositivoService>().CompartilharArquivo(tmp, "Enviar Relatório", false);
            }
            finally
            {
                // Runs even if generation throws, so the share button is enabled again.
                Atualizando = false;
            }
        }

        public async Task Show(bool possuiCodigoECU, Sistema sistema, Modelo modelo)
        {
            PlacaVeiculo = "";
            KM = "";
            var setting = Aplicativo.GetService<SettingsService>();
            // Repeating is offered when either saved value is non-blank.
            permiteRepetirValores = !string.IsNullOrWhiteSpace(setting.UltimoValorKMRelatorio) ||
                                    !string.IsNullOrWhiteSpace(setting.UltimoValorPlacaRelatorio);
            RepetirValoresCommand?.RaiseCanExecuteChanged();

            // Sharing stays disabled until this Show reads the faults again; the Atualizando
            // change below raises CanExecuteChanged for that.
            dadosLidos = false;
            this.sistema = sistema;
            this.modelo = modelo;

            var bt = Aplicativo.GetService<BluetoothService>();
            var strings = Aplicativo.GetService<IStringsService>();

            await ShowView();

            Atualizando = true;

            await Task.Delay(1000);

            try
            {
                if (possuiCodigoECU)
                {
                    var retCodigoEcu = new Result<List<DadosECU>>();
                    var retCodigoEcuStatus = await bt.Protocolo.ListarCodigoECUAsync(retCodigoEcu);
                    // On a failed ECU identification read, fault codes are not read either; the
                    // previous lists stay in place but sharing stays blocked.
                    if (retCodigoEcuStatus != ListarCodigoECUResult.Ok) return;

                    // Ordena os dados do código de ECU para sair no relatório
                    retCodigoEcu.Value.Sort((l, r) =>
                    {
                        if (l.Texto == r.Texto) return l.Dados.CompareTo(r.Dados);
                        else return strings.GetString(l.Texto).CompareTo(strings.GetString(r.Texto));
                    });
                    codigoEcu = retCodigoEcu.Value;
                }
                else
                {
                    // A null list makes OnCompartilhar skip the ECU section.
                    codigoEcu = null;
                }

                var retFalhas = new Result<List<Falha>>();
                var retFalhasStatus = await bt.Protocolo.ListarFalhasAsync(retFalhas);
                // A failed fault read keeps the previous fault list; the finally block still
                // clears Atualizando, but sharing stays blocked until a read succeeds.
                if (retFalhasStatus != ListarFalhasResult.Ok) return;
                falhas = retFalhas.Value;
                // This is the only place sharing becomes possible.
                dadosLidos = true;
            }
            finally
            {
                // Also runs on the early returns, so Atualizando is always cleared after the same
                // pause.
                await Task.Delay(1000);
                Atualizando = false;
            }
        }
    }
}
