/*
 * Fetches the list of adjustments over the Bluetooth protocol and exposes it, grouped, to the
 * advanced-tests sub-view. Show stores the system, model and session, displays the view, then runs
 * the load loop. That loop reconnects, or frees a busy kernel, and asks again until a list arrives
 * or the operating mode changes. The stored values are passed on when the command opens an
 * adjustment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado;
using Raven.ScannerDiesel.Core.Model;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Dados;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado
{
    internal class AvancadoPresenter : BaseXFSubViewPresenter<IAvancadoView>, INotifyDiconected,INotifyReconnected
    {
        #region Propriedades

        /// <summary>
        /// True while loading; the finally block resets it even when loading stops early at the
        /// error dialog.
        /// </summary>
        private bool _Atualizando;
        public bool Atualizando
        {
            get { return _Atualizando; }
            set { ChangeProperty(ref _Atualizando, value); }
        }

        private List<GrupoAjuste> _Ajustes;
        public List<GrupoAjuste> Ajustes
        {
            get { return _Ajustes; }
            set { ChangeProperty(ref _Ajustes, value); }
        }

        private AsyncDelegateCommand<Ajuste> _IniciarAjusteCommand;
        public AsyncDelegateCommand<Ajuste> IniciarAjusteCommand
        {
            get { return _IniciarAjusteCommand; }
            set { ChangeProperty(ref _IniciarAjusteCommand, value); }
        }

        protected override ISubViewHost Host
        {
            get { return Aplicativo.GetPresenter<MenuTestesPresenter>().View; }
        }

        #endregion

        #region Construtores       
        public AvancadoPresenter(Aplicativo Aplicativo)
            : base(Aplicativo)
        {
            IniciarAjusteCommand = new AsyncDelegateCommand<Ajuste>(OnIniciarAjuste);
        }
        #endregion

        /// <summary>
        /// Uses the system, model and session stored by Show, so Show must run before the command
        /// fires.
        /// </summary>
        Task OnIniciarAjuste(Ajuste Ajuste)
        {
            return Aplicativo.GetPresenter<IniciarAjustePresenter>().Show(Ajuste,sistema,modelo,sessaoUso);
        }

        #region Metodos
        Sistema sistema;
        Modelo modelo;
        Guid sessaoUso;
        /// <summary>
        /// Set only while the error dialog is open, so NotifyDisconnected can close it; cleared
        /// once ShowOk returns.
        /// </summary>
        DialogoConfirmarPresenter dialogoErroGenerico;

        public async Task Show(Sistema Sistema, Modelo Modelo,Guid Sessao)
        {
            sistema = Sistema;
            modelo = Modelo;
            sessaoUso = Sessao;

            Atualizando = true;

            await ShowView();

            await AtualizaAvancado();
        }

        async Task AtualizaAvancado()
        {
            var bt = Aplicativo.GetService<BluetoothService>();

            var strings = Aplicativo.GetService<IStringsService>();
            Atualizando = true;
            try
            {
                var retAjustes = new Result<List<Ajuste>>();
                // Repeats while the service stays in normal mode; a result with no case below
                // simply requests the list again.
                while (bt.ModoOperacao == ModoOperacao.Normal)
                {
                    var retListarAjustes = await bt.Protocolo.ListarAjustesAsync(retAjustes);

                    switch (retListarAjustes)
                    {
                        case ListarAjustesResult.ErroNaoConectado:
                            // A successful reconnection restarts the loop; otherwise the error is
                            // shown and loading stops, leaving Ajustes unchanged.
                            var ret = await bt.Protocolo.ReconectarAsync(sistema);
                            if (ret)
                                continue;

                            dialogoErroGenerico = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
                            await dialogoErroGenerico.ShowOk(strings.GetString("conectar_ErroGenerico"));
                            dialogoErroGenerico = null;
                            return;

                        case ListarAjustesResult.ErroKernelOcupado:
                            // Turns off readings and the actuator to free the kernel, then break
                            // returns to the loop to request the list again.
                            await bt.Protocolo.DesativarTodasLeiturasAsync();
                            await bt.Protocolo.DesativarAtuadorAsync();
                            break;

                        case ListarAjustesResult.Ok:

                            // Sorts by localized group text, then by localized description, so the
                            // groups built below keep that order. For example, entries whose group
                            // text is "A" come before those with "B".
                            retAjustes.Value.Sort((Ajuste l, Ajuste r) =>
                            {
                                int cmp = strings.GetString(l.Grupo).CompareTo(strings.GetString(r.Grupo));
                                return cmp != 0 ? cmp : strings.GetString(l.Descricao).CompareTo(strings.GetString(r.Descricao));
                            });

                            var idFreezeFrame = Kernel.Dados.Instance.EnumAjustes["Ajuste_FreezeFrameData"];

                            // The freeze-frame adjustment, looked up by name in the kernel's
                            // adjustment table, is removed from the displayed list.
                            retAjustes.Value.RemoveAll(aj => aj.Identificador == idFreezeFrame);

                            Ajustes = retAjustes.Value.GroupBy(a => a.Grupo).Select(g => new GrupoAjuste(g.Key, g)).ToList();
                            
                            return;
                    }
                }

                // Reached only when the mode leaves Normal before a list arrives, which clears any
                // earlier list.
                Ajustes = null;
            }
            finally
            {
                Atualizando = false;
            }
        }
        #endregion


        public void NotifyDisconnected()
        {
            if (dialogoErroGenerico != null)
                dialogoErroGenerico.Close();
        }

        /// <summary>
        /// After a reconnection, any running adjustment is cancelled through its presenter.
        /// </summary>
        public void NotifyReconnected()
        {
            Aplicativo.GetPresenter<EfetuarAjustePresenter>().CancelarAjuste();
        }
    }
}
