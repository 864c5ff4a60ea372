/*
 * Lets the user pick one system of a model in up to two steps: first a system type among the
 * available systems, then a system of that type. Each step is skipped when only one choice
 * remains. The static SelecionarSistemaAsync drives this through the shared presenter from
 * Aplicativo, whose ShowAsync fills Itens, shows the view modally and returns SelectedItem once
 * the view closes. Cancelling or opening the general report clears the selection, so the caller
 * receives null. Any failure is reported through NotificarErro and also yields null.
 */
using DevExpress.Xpo;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.Util;
using Raven.ScannerDiesel.Dados;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class DialogoSelecionarSistemaPresenter : BaseXFDialogPresenter<IDialogoSelecionarSistemaView>
    {
        private IList<object> _Itens;

        public IList<object> Itens
        {
            get => _Itens;
            set => ChangeProperty(ref _Itens, value);
        }

        private object _SelectedItem;

        /// <summary>
        /// Re-evaluating ContinuarCommand here keeps Continue enabled only while an item is
        /// selected, through the predicate given in the constructor.
        /// </summary>
        public object SelectedItem { get => _SelectedItem; set { ChangeProperty(ref _SelectedItem, value); ContinuarCommand?.RaiseCanExecuteChanged(); } }

        private System.Windows.Input.ICommand _CancelarCommand;

        public System.Windows.Input.ICommand CancelarCommand { get => _CancelarCommand; set => ChangeProperty(ref _CancelarCommand, value); }

        private AsyncDelegateCommand _ContinuarCommand;

        public AsyncDelegateCommand ContinuarCommand { get => _ContinuarCommand; set => ChangeProperty(ref _ContinuarCommand, value); }

        private System.Windows.Input.ICommand _RelatorioGeralCommand;

        public System.Windows.Input.ICommand RelatorioGeralCommand { get => _RelatorioGeralCommand; set => ChangeProperty(ref _RelatorioGeralCommand, value); }

        private bool _PermitirGerarRelatorio;

        public bool PermitirGerarRelatorio { get => _PermitirGerarRelatorio; set => ChangeProperty(ref _PermitirGerarRelatorio, value); }

        public DialogoSelecionarSistemaPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar, () => SelectedItem != null);
            RelatorioGeralCommand = new AsyncDelegateCommand(OnRelatorioGeral);
        }

        private System.Threading.Tasks.Task OnRelatorioGeral()
        {
            // Clearing the selection makes the pending ShowAsync return null, so selection ends
            // while the report presenter opens alongside the closing dialog.
            SelectedItem = null;
            return System.Threading.Tasks.Task.WhenAll(CloseView(), Aplicativo.GetPresenter<RelatorioGeralPresenter>().Show(modelo, sistemaRecente));
        }

        private System.Threading.Tasks.Task OnCancelar()
        {
            // Writes the backing field directly, so ShowAsync returns null without a change
            // notification.
            _SelectedItem = null;
            return CloseView();
        }

        private System.Threading.Tasks.Task OnContinuar()
        {
            return CloseView();
        }

        private Modelo modelo;

        private bool sistemaRecente;

        /// <summary>
        /// Stores modelo and sistemaRecente for the report command, and enables the report option
        /// only when a model is passed. It then awaits the view and casts SelectedItem to T, which
        /// gives null when nothing was chosen.
        /// </summary>
        private async System.Threading.Tasks.Task<T> ShowAsync<T>(IList<object> itens, Modelo modelo, bool sistemaRecente)
        {

            this.modelo = modelo;
            this.sistemaRecente = sistemaRecente;
            PermitirGerarRelatorio = modelo != null;
            Itens = itens;
            SelectedItem = null;
            await base.ShowView(true);
            return (T)SelectedItem;
        }

        public static async System.Threading.Tasks.Task<Sistema> SelecionarSistemaAsync(Modelo modelo, bool sistemaRecente)
        {
            var Aplicativo = Raven.ScannerDiesel.Core.Aplicativo.Instance;
            Sistema sistema = null;

            try
            {
                // With one system, or none, the first entry is taken directly. An empty list
                // throws here, and the outer catch turns that into a null result.
                if (modelo.Sistemas.Count > 1)
                {
                    TipoSistema tipoSelecionado = null;

                    try
                    {
                        // Types are sorted by name before Distinct, so the dialog lists each type
                        // once, in name order. For example, available systems of types A, A and B
                        // give the two entries A and B.
                        var tipos = modelo.Sistemas
                            .Where(s => s.Disponivel)
                            .OrderBy(s => s.TipoSistema.Nome)
                            .Select(s => s.TipoSistema)
                            .Distinct()
                            .ToList<object>();

                        if (tipos.Count > 1)
                        {
                            var p = Aplicativo.GetPresenter<DialogoSelecionarSistemaPresenter>();
                            tipoSelecionado = await p.ShowAsync<TipoSistema>(tipos, modelo, sistemaRecente);
                        }
                        else
                        {
                            // A single type is chosen without a dialog. If no system is available
                            // the list is empty, and indexing it throws.
                            tipoSelecionado = (TipoSistema)tipos[0];
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Erro na verificação por tipo", ex);
                    }

                    try
                    {
                        // Null here means the type dialog was cancelled or sent to the report, so
                        // sistema stays null.
                        if (tipoSelecionado != null)
                        {
                            var sistemas = modelo.Sistemas
                                .Where(s => s.Disponivel && s.TipoSistema.Oid == tipoSelecionado.Oid)
                                .OrderBy(s => s.Nome)
                                .ToList<object>();

                            if (sistemas.Count > 1)
                            {
                                var p = Aplicativo.GetPresenter<DialogoSelecionarSistemaPresenter>();
                                // Passing a null model disables the report option in this second
                                // step.
                                sistema = await p.ShowAsync<Sistema>(sistemas, null, sistemaRecente);
                            }
                            else
                            {
                                sistema = (Sistema)sistemas[0];
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Erro na verificao por sistema", ex);
                    }
                }
                else
                {
                    sistema = modelo.Sistemas[0];
                }

                return sistema;
            }
            catch (Exception ex)
            {
                // The null-conditional covers a null modelo, whose Sistemas access above throws
                // and lands here.
                Aplicativo.NotificarErro(ex, $"SelecionarSistemaAsync: modelo: '{modelo?.Nome}' recente: '{sistemaRecente}'");
                return null;
            }
        }
    }
}
