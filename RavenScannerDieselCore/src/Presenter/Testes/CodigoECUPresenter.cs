/*
 * Shows the ECU identification codes read from the connected system. Show locks the presenter and
 * loads the list. The loader retries after a reconnect or a busy kernel, sorts by localized text,
 * and filters out codes rejected by Kernel.Dados and VIN entries that fail the format check. In
 * debug mode those entries stay in the list, marked invisible. The list is cleared on disconnect
 * and reloaded on reconnect.
 */
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF.Testes;
using Raven.ScannerDiesel.Dados;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.Testes
{
    public class CodigoECUPresenter : BaseXFSubViewPresenter<ICodigoECUView>, INotifyDiconected, INotifyReconnected
    {

        private bool _Atualizando;
        public bool Atualizando { get => _Atualizando; set => ChangeProperty(ref _Atualizando, value); }

        private List<DadosECU> _CodigosECU;
        public List<DadosECU> CodigosECU { get => _CodigosECU; set => ChangeProperty(ref _CodigosECU, value); }

        private Sistema sistema;
        private DialogoConfirmarPresenter dialogoErroGenerico;

        protected override ISubViewHost Host => Aplicativo.GetPresenter<MenuTestesPresenter>().View;

        public CodigoECUPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
        }

        public async Task Show(Sistema Sistema)
        {
            if (!AsyncLock())
                return;

            try
            {
                Atualizando = true;

                sistema = Sistema;
                await ShowView();
                await AtualizaInformacoes();
            }
            finally
            {
                AsyncRelease();
            }
        }

        /// <summary>
        /// Loops only while the Bluetooth service is in normal mode. Each branch either returns or
        /// retries after recovering.
        /// </summary>
        private async Task AtualizaInformacoes()
        {
            Atualizando = true;
            try
            {
                var bt = Aplicativo.GetService<BluetoothService>();
                var dados = new Result<List<DadosECU>>();
                var strings = Aplicativo.GetService<IStringsService>();

                while (bt.ModoOperacao == ModoOperacao.Normal)
                {
                    var retorno = await bt.Protocolo.ListarCodigoECUAsync(dados);
                    switch (retorno)
                    {
                        case ListarCodigoECUResult.ErroNaoConectado:
                            if (!await bt.Protocolo.ReconectarAsync(sistema))
                            {
                                dialogoErroGenerico = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
                                await dialogoErroGenerico.ShowOk(strings.GetString("conectar_ErroGenerico"));
                                dialogoErroGenerico = null;
                                return;
                            }
                            break;
                        case ListarCodigoECUResult.Desconectou:
                            return;
                        case ListarCodigoECUResult.ErroBT:
                            dialogoErroGenerico = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
                            await dialogoErroGenerico.ShowOk(strings.GetString("conectar_ErroGenerico"));
                            dialogoErroGenerico = null;
                            return;
                        // A busy kernel is freed by stopping readings and any active actuator, and
                        // the listing is then tried again.
                        case ListarCodigoECUResult.ErroKernelOcupado:
                            await bt.Protocolo.DesativarTodasLeiturasAsync();
                            await bt.Protocolo.DesativarAtuadorAsync();
                            break;
                        case ListarCodigoECUResult.Ok:
                            // Orders by localized text and, for equal text keys, by the raw data.
                            // Two VIN-like entries with the same key therefore sort by their
                            // values.
                            dados.Value.Sort((l, r) => l.Texto != r.Texto ? strings.GetString(l.Texto).CompareTo(strings.GetString(r.Texto)) : l.Dados.CompareTo(r.Dados));
                            if (Aplicativo.DebugMode)
                            {
                                foreach (DadosECU c in dados.Value)
                                {
                                    if (!VerificaVIN(c))
                                    {
                                        //Oculta o codigo se o VIN estiver incorreto.
                                        c.Invisivel = true;
                                        continue;
                                    }
                                    //Marca invisivel se for visivel a central, mas nao estiver no arquivo .db
                                    else if (Kernel.Dados.Instance.VerificaCodigoECULog(c.Identificacao))
                                        c.Invisivel = true;
                                }
                                CodigosECU = dados.Value;
                            }
                            else
                            {
                                // Outside debug mode, only codes that pass both checks remain in
                                // the list.
                                CodigosECU = dados.Value.Where(c => !Kernel.Dados.Instance.VerificaCodigoECULog(c.Identificacao) && VerificaVIN(c)).ToList();
                            }
                            return;
                    }
                } 
            } finally
            {
                Atualizando = false;
            }
        }

        //Funcao que verifica se o VIN no campo de dados ta correto: 17 caracteres, todos dentre os considerados validos.
        private bool VerificaVIN(DadosECU dados)
        {
            // Only the entry whose identifier matches ECU_VIN is checked; every other code passes.
            if (dados.Identificacao != Kernel.Dados.Instance.EnumCodigoECU["ECU_VIN"]) return true;

            if (dados.Dados.Length == 17)
            {
                // The allowed set leaves out I, O and Q, matching the usual VIN alphabet. A
                // 17-character value containing any of them fails.
                return (dados.Dados).All(c => "ABCDEFGHJKLMNPRSTUVWXYZ0123456789".Contains(c));
            }
            else
            {
                return false;
            }   
        }

        public void NotifyDisconnected()
        {
            // Clearing the list empties the screen until NotifyReconnected reloads it.
            CodigosECU = null;

            DialogoConfirmarPresenter dialog = dialogoErroGenerico;
            if(dialog != null)
            {
                dialog.Close();
                dialogoErroGenerico = null;
            }
        }

        public void NotifyReconnected()
        {
            AtualizaInformacoes();
        }
    }
}
