/*
 * Runs the screen for picking an oscilloscope reference, either from the local database or from a
 * paged online search through WebApiService. Locally the user drills down from brands to models to
 * individual records, and each level reloads ReferenciasLocal or ReferenciasDadosLocal and
 * switches the Exibir* flags the view binds to. Online search uses the filter properties and
 * tracks the current page. A chosen reference is either handed to OsciloscopioPresenter or copied
 * into a new local record. The shared fields online, ListaAtual and the page counters carry
 * context between command handlers, and the brand must be selected before the models are listed,
 * and the model before the records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using NLog;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using Raven.ScannerDiesel.Dados.Osciloscopio;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    /// <summary>
    /// Every public property raises change notification through ChangeProperty, and several setters
    /// also switch button flags. Because of this, the handlers reset selections first and only then
    /// call esconderBotao.
    /// </summary>
    public class OscAbrirReferenciaPresenter : BaseXFPresenter<IOscAbrirReferenciaView>
    {
        #region Variaveis

        static readonly Logger logger = LogManager.GetLogger(typeof(OscAbrirReferenciaPresenter).FullName);
        /// <summary>
        /// Key for AsyncLock and AsyncRelease in delete, paging and save-local. When AsyncLock
        /// returns false, the handler returns at once, so a second tap during one of these
        /// operations does nothing.
        /// </summary>
        private const string guardKey = "guard";
        /// <summary>
        /// Holds the last reference loaded by open or edit. It is assigned even when the load
        /// yields null.
        /// </summary>
        public Model.Osciloscopio.Referencia Referencia { get; private set; }
        /// <summary>
        /// Set to true by an online search and to false by entering local navigation.
        /// AbrirReferencia uses it to choose between the web API and the local database.
        /// </summary>
        private bool online;
        private OscDialogoSalvarReferenciaPresenter dlgOscSalvarRef;
        /// <summary>
        /// Records which list was loaded last. The previous and next page commands act only when it
        /// is Online, so paging does nothing while a local level is shown.
        /// </summary>
        private ListaReferencia ListaAtual;
        /// <summary>
        /// One-based page number sent to the API. It starts at 1, every new search resets it to 1,
        /// and only the paging commands change it.
        /// </summary>
        private int PaginaReferenciaOnlineAtual;
        /// <summary>
        /// Rows per page. It is sent to the API and is also the divisor when the page count is
        /// worked out from the total.
        /// </summary>
        private int QuantidadeLinhas;
        /// <summary>
        /// Page count from the last successful online listing. AlternarBotoes compares the current
        /// page against it.
        /// </summary>
        private int TotalReferenciaOnlinePaginas;
        #endregion

        #region Propriedades

        /// <summary>
        /// Holds brand names or model names, depending on which local level was loaded last. The
        /// view shows the same list for both.
        /// </summary>
        private List<string> _ReferenciasLocal;
        public List<string> ReferenciasLocal
        {
            get => _ReferenciasLocal;
            set => ChangeProperty(ref _ReferenciasLocal, value);
        }

        private List<Model.Osciloscopio.Referencia> _ReferenciasOnline;
        public List<Model.Osciloscopio.Referencia> ReferenciasOnline
        {
            get => _ReferenciasOnline;
            set => ChangeProperty(ref _ReferenciasOnline, value);
        }

        private List<Dados.Osciloscopio.Referencia> _ReferenciasDadosLocal;
        public List<Dados.Osciloscopio.Referencia> ReferenciasDadosLocal
        {
            get => _ReferenciasDadosLocal;
            set => ChangeProperty(ref _ReferenciasDadosLocal, value);
        }

        /// <summary>
        /// Any assignment, including the empty string used on reset, also sets ExibirBtnModelo to
        /// true. Resets must therefore be followed by esconderBotao to hide the button again.
        /// </summary>
        private string _ReferenciaMarcaSelecionado;
        public string ReferenciaMarcaSelecionado
        {
            get => _ReferenciaMarcaSelecionado;
            set { ChangeProperty(ref _ReferenciaMarcaSelecionado, value); ExibirBtnModelo = true; }
        }

        /// <summary>
        /// Any assignment also turns on ExibirBtnDados. OnAbrirModelo clears this value and then
        /// hides the button with esconderBotao.
        /// </summary>
        private string _ReferenciaModeloSelecionado;
        public string ReferenciaModeloSelecionado
        {
            get => _ReferenciaModeloSelecionado;
            set { ChangeProperty(ref _ReferenciaModeloSelecionado, value); ExibirBtnDados = true; }
        }

        private string _TituloDadosLocal;
        public string TituloDadosLocal
        {
            get => _TituloDadosLocal;
            set => ChangeProperty(ref _TituloDadosLocal, value);
        }

        private Dados.Osciloscopio.Referencia _ReferenciaDadosSelecionado;
        public Dados.Osciloscopio.Referencia ReferenciaDadosSelecionado
        {
            get => _ReferenciaDadosSelecionado;
            // Any assignment, including null, runs habilitarBotoes. That method decides which
            // action buttons appear from whether the online list is visible.
            set { ChangeProperty(ref _ReferenciaDadosSelecionado, value); habilitarBotoes(); }
        }

        private Model.Osciloscopio.Referencia _ReferenciaDadosOnlineSelecionado;
        public Model.Osciloscopio.Referencia ReferenciaDadosOnlineSelecionado
        {
            get => _ReferenciaDadosOnlineSelecionado;
            // Like the local selection, this runs habilitarBotoes on every assignment.
            // OnAbrirReferencia and OnSalvarLocal treat a non-null value here as the signal that
            // an online reference is chosen.
            set { ChangeProperty(ref _ReferenciaDadosOnlineSelecionado, value); habilitarBotoes(); }
        }

        private string _DataCadastro;
        public string DataCadastro
        {
            get => _DataCadastro;
            set => ChangeProperty(ref _DataCadastro, value);
        }

        /// <summary>
        /// Each Exibir* flag is bound to the visibility of one list, panel or button. The handlers
        /// below set them together so that only one level is shown at a time.
        /// </summary>
        private bool _ExibirlstDados;
        public bool ExibirlstDados
        {
            get => _ExibirlstDados;
            set => ChangeProperty(ref _ExibirlstDados, value);
        }

        private bool _ExibirlstDadosOnline;
        public bool ExibirlstDadosOnline
        {
            get => _ExibirlstDadosOnline;
            set => ChangeProperty(ref _ExibirlstDadosOnline, value);
        }

        private bool _ExibirBuscaDadosOnline;
        public bool ExibirBuscaDadosOnline
        {
            get => _ExibirBuscaDadosOnline;
            set => ChangeProperty(ref _ExibirBuscaDadosOnline, value);
        }

        private bool _ExibirBtnVoltarMarcas;
        public bool ExibirBtnVoltarMarcas
        {
            get => _ExibirBtnVoltarMarcas;
            set => ChangeProperty(ref _ExibirBtnVoltarMarcas, value);
        }

        private bool _ExibirBtnVoltarModelos;
        public bool ExibirBtnVoltarModelos
        {
            get => _ExibirBtnVoltarModelos;
            set => ChangeProperty(ref _ExibirBtnVoltarModelos, value);
        }

        private bool _ExibirBtnModelo;
        public bool ExibirBtnModelo
        {
            get => _ExibirBtnModelo;
            set => ChangeProperty(ref _ExibirBtnModelo, value);
        }

        private bool _ExibirlstModelo;
        public bool ExibirlstModelo
        {
            get => _ExibirlstModelo;
            set => ChangeProperty(ref _ExibirlstModelo, value);
        }

        private bool _ExibirlstMarca;
        public bool ExibirlstMarca
        {
            get => _ExibirlstMarca;
            set => ChangeProperty(ref _ExibirlstMarca, value);
        }

        private bool _ExibirBtnDados;
        public bool ExibirBtnDados
        {
            get => _ExibirBtnDados;
            set => ChangeProperty(ref _ExibirBtnDados, value);
        }

        private bool _ExibirBtnTeste;
        public bool ExibirBtnTeste
        {
            get => _ExibirBtnTeste;
            set => ChangeProperty(ref _ExibirBtnTeste, value);
        }

        private bool _ExibirBtnEditarTeste;
        public bool ExibirBtnEditarTeste
        {
            get => _ExibirBtnEditarTeste;
            set => ChangeProperty(ref _ExibirBtnEditarTeste, value);
        }

        private bool _ExibirBtnExcluirTeste;
        public bool ExibirBtnExcluirTeste
        {
            get => _ExibirBtnExcluirTeste;
            set => ChangeProperty(ref _ExibirBtnExcluirTeste, value);
        }

        private bool _ExibirBtnSalvarLocal;
        public bool ExibirBtnSalvarLocal
        {
            get => _ExibirBtnSalvarLocal;
            set => ChangeProperty(ref _ExibirBtnSalvarLocal, value);
        }

        /// <summary>
        /// The Ativar* flags say whether a paging button can be used on the current page. The
        /// Habilitar* flags are set to true by AlternarBotoes and to false by esconderBotao.
        /// </summary>
        private bool _AtivarPaginaProximo;
        public bool AtivarPaginaProximo
        {
            get => _AtivarPaginaProximo;
            set => ChangeProperty(ref _AtivarPaginaProximo, value);
        }

        private bool _AtivarPaginaAnterior;
        public bool AtivarPaginaAnterior
        {
            get => _AtivarPaginaAnterior;
            set => ChangeProperty(ref _AtivarPaginaAnterior, value);
        }

        private bool _HabilitarPaginaProximo;
        public bool HabilitarPaginaProximo
        {
            get => _HabilitarPaginaProximo;
            set => ChangeProperty(ref _HabilitarPaginaProximo, value);
        }

        private bool _HabilitarPaginaAnterior;
        public bool HabilitarPaginaAnterior
        {
            get => _HabilitarPaginaAnterior;
            set => ChangeProperty(ref _HabilitarPaginaAnterior, value);
        }

        /// <summary>
        /// The four filters are passed unchanged to ListarReferenciasAsync on every page request.
        /// Changing a filter has no effect until the next search or page change.
        /// </summary>
        private string _FiltroMarca;
        public string FiltroMarca
        {
            get => _FiltroMarca;
            set => ChangeProperty(ref _FiltroMarca, value);
        }

        private string _FiltroModelo;
        public string FiltroModelo
        {
            get => _FiltroModelo;
            set => ChangeProperty(ref _FiltroModelo, value);
        }

        private string _FiltroAno;
        public string FiltroAno
        {
            get => _FiltroAno;
            set => ChangeProperty(ref _FiltroAno, value);
        }

        private string _FiltroDescricao;
        public string FiltroDescricao
        {
            get => _FiltroDescricao;
            set => ChangeProperty(ref _FiltroDescricao, value);
        }

        /// <summary>
        /// Each command is created in the constructor and bound to a private handler there.
        /// </summary>
        private AsyncDelegateCommand _ReferenciaLocalCommand;
        public AsyncDelegateCommand ReferenciaLocalCommand
        {
            get => _ReferenciaLocalCommand;
            set => ChangeProperty(ref _ReferenciaLocalCommand, value);
        }

        private AsyncDelegateCommand _SairCommand;
        public AsyncDelegateCommand SairCommand
        {
            get => _SairCommand;
            set => ChangeProperty(ref _SairCommand, value);
        }

        private AsyncDelegateCommand _ReferenciaOnlineCommand;
        public AsyncDelegateCommand ReferenciaOnlineCommand
        {
            get => _ReferenciaOnlineCommand;
            set => ChangeProperty(ref _ReferenciaOnlineCommand, value);
        }

        private AsyncDelegateCommand _BuscarOnlineCommand;
        public AsyncDelegateCommand BuscarOnlineCommand
        {
            get => _BuscarOnlineCommand;
            set => ChangeProperty(ref _BuscarOnlineCommand, value);
        }

        private AsyncDelegateCommand _AbrirModeloCommand;
        public AsyncDelegateCommand AbrirModeloCommand
        {
            get => _AbrirModeloCommand;
            set => ChangeProperty(ref _AbrirModeloCommand, value);
        }

        private AsyncDelegateCommand _AbrirDadosCommand;
        public AsyncDelegateCommand AbrirDadosCommand
        {
            get => _AbrirDadosCommand;
            set => ChangeProperty(ref _AbrirDadosCommand, value);
        }

        private AsyncDelegateCommand _VoltarMarcasCommand;
        public AsyncDelegateCommand VoltarMarcasCommand
        {
            get => _VoltarMarcasCommand;
            set => ChangeProperty(ref _VoltarMarcasCommand, value);
        }

        private AsyncDelegateCommand _AbrirTesteCommand;
        public AsyncDelegateCommand AbrirTesteCommand
        {
            get => _AbrirTesteCommand;
            set => ChangeProperty(ref _AbrirTesteCommand, value);
        }

        private AsyncDelegateCommand _VoltarModelosCommand;
        public AsyncDelegateCommand VoltarModelosCommand
        {
            get => _VoltarModelosCommand;
            set => ChangeProperty(ref _VoltarModelosCommand, value);
        }

        private AsyncDelegateCommand _EditarTesteCommand;
        public AsyncDelegateCommand EditarTesteCommand
        {
            get => _EditarTesteCommand;
            set => ChangeProperty(ref _EditarTesteCommand, value);
        }

        private AsyncDelegateCommand _ExcluirTesteCommand;
        public AsyncDelegateCommand ExcluirTesteCommand
        {
            get => _ExcluirTesteCommand;
            set => ChangeProperty(ref _ExcluirTesteCommand, value);
        }

        private AsyncDelegateCommand _AnteriorCommand;
        public AsyncDelegateCommand AnteriorCommand
        {
            get => _AnteriorCommand;
            set => ChangeProperty(ref _AnteriorCommand, value);
        }

        private AsyncDelegateCommand _ProximoCommand;
        public AsyncDelegateCommand ProximoCommand
        {
            get => _ProximoCommand;
            set => ChangeProperty(ref _ProximoCommand, value);
        }

        private AsyncDelegateCommand _SalvarLocalCommand;
        public AsyncDelegateCommand SalvarLocalCommand
        {
            get => _SalvarLocalCommand;
            set => ChangeProperty(ref _SalvarLocalCommand, value);
        }

        #endregion

        #region Métodos

        public OscAbrirReferenciaPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            ReferenciaLocalCommand = new AsyncDelegateCommand(OnReferenciaLocal);
            BuscarOnlineCommand = new AsyncDelegateCommand(OnBuscarOnlineCommad);
            ReferenciaOnlineCommand = new AsyncDelegateCommand(OnReferenciaOnline);
            AbrirModeloCommand = new AsyncDelegateCommand(OnAbrirModelo);
            AbrirDadosCommand = new AsyncDelegateCommand(OnAbrirDados);
            VoltarMarcasCommand = new AsyncDelegateCommand(OnVoltarMarcas);
            VoltarModelosCommand = new AsyncDelegateCommand(OnVoltarModelos);
            AbrirTesteCommand = new AsyncDelegateCommand(OnAbrirReferencia);
            EditarTesteCommand = new AsyncDelegateCommand(OnEditarReferencia);
            ExcluirTesteCommand = new AsyncDelegateCommand(OnExcluirReferencia);
            SalvarLocalCommand = new AsyncDelegateCommand(OnSalvarLocal);
            AnteriorCommand = new AsyncDelegateCommand(OnAnterior);
            ProximoCommand = new AsyncDelegateCommand(OnProximo);
            SairCommand = new AsyncDelegateCommand(OnSair);

            // Paging starts on page 1 with eight rows per page.
            PaginaReferenciaOnlineAtual = 1;
            QuantidadeLinhas = 8;
        }

        public Task Show() => ShowView();

        /// <summary>
        /// Shows the same view as the parameterless overload.
        /// </summary>
        public async Task Show(int guia)
        {
            await ShowView();
        }

        /// <summary>
        /// Starts an online search from page 1. ListarRefenciasOnline is async void and is not
        /// awaited, so the search panel hides before results arrive. The results list appears only
        /// once that method sets ExibirlstDadosOnline.
        /// </summary>
        private Task OnBuscarOnlineCommad()
        {
            online = true;
            PaginaReferenciaOnlineAtual = 1;
            ListarRefenciasOnline();
            ExibirBuscaDadosOnline = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the online search panel, hides every list and clears all selections. esconderBotao
        /// comes last because clearing the selections runs setters that show buttons again.
        /// </summary>
        private Task OnReferenciaOnline()
        {
            ExibirBuscaDadosOnline = true;
            ExibirlstDados = false;
            ExibirlstDadosOnline = false;
            ExibirlstMarca = false;
            ExibirlstModelo = false;
            ExibirlstDados = false;
            ReferenciaMarcaSelecionado = string.Empty;
            ReferenciaDadosOnlineSelecionado = null;
            ReferenciaDadosSelecionado = null;
            esconderBotao();
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Deletes the selected local record after the user confirms. The lock is released in
        /// finally, so it is also freed by the early return when nothing is selected.
        /// </summary>
        private async Task OnExcluirReferencia()
        {
            if (!AsyncLock(guardKey)) return;

            try
            {
                var strings = Aplicativo.GetService<IStringsService>();
                if(ReferenciaDadosSelecionado == null) return;

                // The Oid is read before the dialog is awaited. Changing the selection while the
                // dialog is open therefore does not change which record is deleted.
                int oid = ReferenciaDadosSelecionado.Oid;

                var resposta = await Aplicativo.Instance.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("oscReferenciaDialogoSalvar"));
                if(resposta == RespostaDialogoConfirmacao.Sim)
                {
                    // After deleting, the brand list is reloaded. OnVoltarMarcas then returns the
                    // screen to the brand level, which reloads the brands again and clears the
                    // selections.
                    ExcluirReferencia(oid);
                    ListarReferenciasLocalMarca();
                    OnVoltarMarcas();
                }
            }
            finally
            {
                AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Finds the record by Oid in its own UnitOfWork, deletes it and commits. Any exception
        /// gives false, including the NullReferenceException raised when FindObject finds no
        /// record.
        /// </summary>
        private bool ExcluirReferencia(int oid)
        {
            using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer))
            {
                try
                {
                    var referencia = dataSession.FindObject<Dados.Osciloscopio.Referencia>(Dados.Osciloscopio.Referencia.Fields.Oid == oid);
                    referencia.Delete();
                    dataSession.CommitChanges();

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Loads the selected local record as an editable model and opens the save dialog with it.
        /// The edit button is shown by habilitarBotoes only while the local list is active, which
        /// is when ReferenciaDadosSelecionado is the relevant selection.
        /// </summary>
        private async Task OnEditarReferencia()
        {
            Referencia = await AbrirReferenciaParaEdicao(ReferenciaDadosSelecionado.Oid);
            dlgOscSalvarRef = Aplicativo.GetPresenter<OscDialogoSalvarReferenciaPresenter>();
            await dlgOscSalvarRef.ShowAsync(Referencia);
        }

        /// <summary>
        /// An online selection takes priority over a local one, and it is loaded with the current
        /// online flag. If loading yields null the screen stays open. Otherwise the oscilloscope
        /// presenter gets the reference and is shown again.
        /// </summary>
        private async Task OnAbrirReferencia()
        {
            
            if(ReferenciaDadosOnlineSelecionado != null)
            {
                Referencia = await AbrirReferencia(ReferenciaDadosOnlineSelecionado.Oid, online);
            }
            else
            {
                Referencia = await AbrirReferencia(ReferenciaDadosSelecionado.Oid, false);
            }

            if (Referencia == null) return;

            await Aplicativo.GetPresenter<OsciloscopioPresenter>().AtualizaReferencia(Referencia);
            await Aplicativo.GetPresenter<OsciloscopioPresenter>().ShowBack();
        }

        /// <summary>
        /// The two flags set here are then overwritten by OnAbrirModelo, which shows the
        /// back-to-brands button and hides back-to-models. It also reloads the models of the
        /// selected brand.
        /// </summary>
        private Task OnVoltarModelos()
        {
            ExibirBtnVoltarModelos = false;
            ExibirBtnVoltarMarcas = true;
            OnAbrirModelo();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Goes back to the top local level through OnReferenciaLocal. That call also sets online
        /// to false and clears every selection.
        /// </summary>
        private Task OnVoltarMarcas()
        {
            ExibirBtnVoltarMarcas = false;
            ExibirBtnVoltarModelos = false;
            OnReferenciaLocal();
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Lists the records for the selected brand and model. The buttons are hidden after
        /// listing, and only then is back-to-models shown, so the earlier setter effects do not
        /// leak through.
        /// </summary>
        private Task OnAbrirDados()
        {
            ListarReferenciaLocalDados();
            esconderBotao();
            ExibirlstDados = true;
            ExibirlstModelo = false;
            ExibirlstMarca = false;
            ExibirBtnVoltarMarcas = false;
            ExibirBtnVoltarModelos = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Lists the models of the selected brand and clears the model selection. The clear turns
        /// ExibirBtnDados on, so esconderBotao must follow it to hide the button until a model is
        /// picked.
        /// </summary>
        private Task OnAbrirModelo()
        {
            ListarReferenciasLocalModelo();
            ReferenciaModeloSelecionado = string.Empty;
            esconderBotao();
            ExibirlstModelo = true;
            ExibirlstMarca = false;
            ExibirlstDados = false;
            ExibirBtnVoltarMarcas = true;
            ExibirBtnVoltarModelos = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns to the oscilloscope screen. ShowBack is not awaited, so the command completes
        /// before navigation does.
        /// </summary>
        private Task OnSair()
        {
            Aplicativo.GetPresenter<OsciloscopioPresenter>().ShowBack();
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Entry point for local navigation. It leaves online mode, loads the brand level and
        /// resets selections and panels. Buttons are hidden last, after the selection setters have
        /// run.
        /// </summary>
        private Task OnReferenciaLocal()
        {
            online = false;
            ListarReferenciasLocalMarca();
            ExibirlstMarca = true;
            ExibirlstModelo = false;
            ExibirlstDados = false;
            ReferenciaMarcaSelecionado = string.Empty;
            ReferenciaDadosOnlineSelecionado = null;
            ReferenciaDadosSelecionado = null;
            ExibirBuscaDadosOnline = false;
            ExibirlstDadosOnline = false;
            esconderBotao();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Moves back one page only while the online list is current. There is no lower bound here:
        /// staying at page 1 depends on AtivarPaginaAnterior being false there. For example, page 2
        /// of 3 becomes page 1.
        /// </summary>
        private Task OnAnterior()
        {
            if (!AsyncLock(guardKey)) return Task.CompletedTask;

            try
            {
                if(ListaAtual == ListaReferencia.Online)
                {
                    PaginaReferenciaOnlineAtual--;
                    ListarRefenciasOnline();
                    // The listing is not awaited, so this runs with the previous page count.
                    // ListarRefenciasOnline calls AlternarBotoes again once the response arrives.
                    AlternarBotoes(PaginaReferenciaOnlineAtual, TotalReferenciaOnlinePaginas);
                }
            }
            finally
            {
                AsyncRelease(guardKey);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Moves forward one page while the online list is current, for example from page 1 of 3 to
        /// page 2. Not going past the last page depends on AtivarPaginaProximo being false there.
        /// </summary>
        private Task OnProximo()
        {
            if (!AsyncLock(guardKey)) return Task.CompletedTask;

            try
            {
                if(ListaAtual == ListaReferencia.Online)
                {
                    PaginaReferenciaOnlineAtual++;
                    ListarRefenciasOnline();
                    AlternarBotoes(PaginaReferenciaOnlineAtual, TotalReferenciaOnlinePaginas);
                }
            }
            finally
            {
                AsyncRelease(guardKey);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies the selected online reference into a new local record after the user confirms.
        /// Nothing happens without an online selection. The wait dialog is closed on the "no"
        /// answer, on a null fetch and after saving.
        /// </summary>
        private async Task OnSalvarLocal()
        {
            if (!AsyncLock(guardKey)) return;

            try
            {
                if(ReferenciaDadosOnlineSelecionado != null)
                {
                    var strings = Aplicativo.GetService<IStringsService>();

                    //##VIEW INTERMEDIARIA DO SALVAMENTO##
                    var aguarde = Aplicativo.GetPresenter<DialogoAguardePresenter>();
                    await aguarde.Show();

                    var resposta = await Aplicativo.Instance.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("oscReferenciaDialogoSalvar"));
                    if(resposta == RespostaDialogoConfirmacao.Sim)
                    {
                        using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer))
                        {
                            // The full reference, including its data, is fetched again rather than
                            // taken from the list row. A null result closes the wait dialog and
                            // stops without writing anything.
                            var modeloOnline = await AbrirReferencia(ReferenciaDadosOnlineSelecionado.Oid, online);
                            if (modeloOnline == null)
                            {
                                await aguarde.Close();
                                return;
                            }

                            // The new object is created in dataSession, so the CommitChanges below
                            // inserts it. The Dados copy is a new XPO row with a new Oid, not a
                            // link to the online one.
                            Dados.Osciloscopio.Referencia xpo = new Dados.Osciloscopio.Referencia( dataSession );
                            xpo.Scanner = modeloOnline.Serial;
                            xpo.VersaoFirmware = modeloOnline.VersaoFirmware;
                            xpo.VersaoBinario = modeloOnline.VersaoBinario;
                            xpo.Marca = modeloOnline.Marca;
                            xpo.Modelo = modeloOnline.Modelo;
                            xpo.Ano = modeloOnline.Ano;
                            xpo.Descricao = modeloOnline.Descricao;
                            xpo.Sensor = modeloOnline.Sensor;
                            xpo.Outros = modeloOnline.Outros;
                            xpo.Dados = modeloOnline.Dados;
                            // The local date is the moment of saving. CadOnline, Enviado and
                            // Status mark the record as coming from the online catalogue.
                            xpo.DataCadastro = DateProvider.Now;
                            xpo.CadOnline = true;
                            xpo.Enviado = true;
                            xpo.Status = StatusReferencia.Online;

                            dataSession.CommitChanges();
                        }
                        // The brand list is reloaded so that a brand new to the local database
                        // appears.
                        ListarReferenciasLocalMarca();
                    }
                    await aguarde.Close();
                }
            
            }
            finally
            {
                AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Loads the distinct brand names of all local records, ordered by name, and marks the
        /// brand level as current. It also hides all buttons, since no brand is selected yet.
        /// </summary>
        private void ListarReferenciasLocalMarca()
        {
            ListaAtual = ListaReferencia.Marca;
            using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer))
            {
                var rederencias = new XPQuery<Dados.Osciloscopio.Referencia>(dataSession);
                var scanner = Aplicativo.GetService<SettingsService>().SerialScanner;
                var perfil = dataSession.FindObject<Dados.Osciloscopio.PerfilOnline>
                            (Dados.Osciloscopio.Referencia.Fields.Scanner == scanner);
                var nickname = (perfil != null) ? perfil.Nome : "";

                var marcas = rederencias
                             .OrderBy(r => r.Marca)
                             .Select(r => r.Marca)
                             .Distinct()
                             .ToList();


                ReferenciasLocal = marcas;
                esconderBotao();
            }
        }

        /// <summary>
        /// Loads the distinct model names of records whose brand equals ReferenciaMarcaSelecionado.
        /// The brand must be set before this runs, or the list matches nothing useful.
        /// </summary>
        private void ListarReferenciasLocalModelo()
        {
            ListaAtual = ListaReferencia.Modelo;
            using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer))
            {
                var rederencias = new XPQuery<Dados.Osciloscopio.Referencia>(dataSession);

                var modelos =    rederencias
                                .Where(r => r.Marca == ReferenciaMarcaSelecionado)
                                .OrderBy(r => r.Modelo)
                                .Select(r => r.Modelo)
                                .Distinct()
                                .ToList();

                ReferenciasLocal = modelos;
            }

        }

        /// <summary>
        /// Loads the full local records matching both the selected brand and the selected model.
        /// The title joins the two, so brand A and model B give "A / B".
        /// </summary>
        private void ListarReferenciaLocalDados()
        {
            ListaAtual = ListaReferencia.ReferenciaLocal;
            using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer))
            {
                esconderBotao();
                var rederencias = new XPQuery<Dados.Osciloscopio.Referencia>(dataSession);
                var scanner = Aplicativo.GetService<SettingsService>().SerialScanner;
                var perfil = dataSession.FindObject<Dados.Osciloscopio.PerfilOnline>
                            (Dados.Osciloscopio.Referencia.Fields.Scanner == scanner);
                var nickname = (perfil != null) ? perfil.Nome : "";

                var referencia = rederencias
                                .Where(x => x.Marca == ReferenciaMarcaSelecionado && x.Modelo == ReferenciaModeloSelecionado )
                                .ToList();

                ReferenciasDadosLocal = referencia;
                TituloDadosLocal = $"{ReferenciaMarcaSelecionado} / {ReferenciaModeloSelecionado}";

            }
        }

        /// <summary>
        /// async void, so callers cannot await it or see its exceptions. The license is checked
        /// first, and any non-default answer shows a message and stops. Otherwise the current page
        /// is requested with the filters, and the results come back through the Result containers
        /// passed in.
        /// </summary>
        private async void ListarRefenciasOnline()
        {
            ListaAtual = ListaReferencia.Online;
            var strings = Aplicativo.GetService<IStringsService>();
            var api = Aplicativo.GetService<WebApiService>();
            var scanner = Aplicativo.GetService<SettingsService>().SerialScanner;

            var resultLicenca = await api.VerificaLicencaAtivaAsync(scanner);
            switch (resultLicenca)
            {
                case WebApiService.OscVerificaLicencaAtiva.ErroConexao:
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroConexao"));
                    break;
                case WebApiService.OscVerificaLicencaAtiva.LicencaInativa:
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscLicencaInativa"));
                    break;
                case WebApiService.OscVerificaLicencaAtiva.ErroNaoTratado:
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroNaoTratado"));
                    break;
                default:
                    Result<List<Model.Osciloscopio.Referencia>> referencias = new Result<List<Model.Osciloscopio.Referencia>>();
                    Result<int> total = new Result<int>();

                    var result = await api.ListarReferenciasAsync(
                        PaginaReferenciaOnlineAtual, 
                        QuantidadeLinhas, 
                        FiltroMarca,
                        FiltroModelo,
                        FiltroAno,
                        FiltroDescricao,
                        scanner,
                        referencias,
                        total);

                    switch (result)
                    {
                        case WebApiService.OscListaReferencias.RetornaDados:
                            // The explicit casts read the values the API call stored in the Result
                            // containers.
                            ReferenciasOnline = (List<Model.Osciloscopio.Referencia>)referencias;
                            // The total count is converted to double so the division keeps its
                            // fraction. A total of 17 with 8 rows gives 17/8 = 2.125, rounded up
                            // to 3 pages, whereas integer division would give 2 and lose the last
                            // page. A total of 0 gives 0 pages.
                            TotalReferenciaOnlinePaginas = (int)Math.Ceiling((double)(int)total / QuantidadeLinhas);
                            AlternarBotoes(PaginaReferenciaOnlineAtual, TotalReferenciaOnlinePaginas);
                            ExibirlstDadosOnline = true;
                            break;
                        case WebApiService.OscListaReferencias.ErroConexao:
                            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroConexao"));
                            break;
                        case WebApiService.OscListaReferencias.LicencaInativa:
                            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscLicencaInativa"));
                            break;
                        case WebApiService.OscListaReferencias.ErroNaoTratado:
                            await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("oscReferenciaErroNaoTratado"));
                            break;

                    }
                    break;
            }
        }

        /// <summary>
        /// Turns both paging buttons on, then decides which ones work. The first test comes first
        /// so that one or zero pages disables both. Page 3 of 3 enables only previous, page 1 of 3
        /// only next, and page 2 of 3 both.
        /// </summary>
        private void AlternarBotoes(int paginaAtual, int totalPaginas)
        {
            HabilitarPaginaAnterior = true;
            HabilitarPaginaProximo = true;
            if(paginaAtual == 1 && totalPaginas <= 1)
            {
                AtivarPaginaAnterior = false;
                AtivarPaginaProximo = false;
            }
            else if(paginaAtual == totalPaginas)
            {
                AtivarPaginaAnterior = true;
                AtivarPaginaProximo = false;
            }
            else if(paginaAtual == 1)
            {
                AtivarPaginaAnterior = false;
                AtivarPaginaProximo = true;
            }
            else
            {
                AtivarPaginaAnterior = true;
                AtivarPaginaProximo = true;
            }
        }

        /// <summary>
        /// Copies only the descriptive fields and the Oid into a model for the save dialog. The
        /// waveform data and scanner serial are left out. There is no await, so it runs
        /// synchronously.
        /// </summary>
        private async Task<Model.Osciloscopio.Referencia> AbrirReferenciaParaEdicao(int oid)
        {
            using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer))
            {
                var referenciaXPO = dataSession.FindObject<Dados.Osciloscopio.Referencia>(Dados.Osciloscopio.Referencia.Fields.Oid == oid);

                Model.Osciloscopio.Referencia model = new Model.Osciloscopio.Referencia()
                {
                    Oid = referenciaXPO.Oid,
                    Marca = referenciaXPO.Marca,
                    Modelo = referenciaXPO.Modelo,
                    Ano = referenciaXPO.Ano,
                    Descricao = referenciaXPO.Descricao,
                    Sensor = referenciaXPO.Sensor,
                    Outros = referenciaXPO.Outros
                };

                return model;
            }
        }

        /// <summary>
        /// Online, it returns whatever RetornarReferenciaAsync placed in the Result's Value.
        /// Locally, it reads the record by Oid and attaches the first PerfilOnline whose Scanner
        /// matches the record's, or null when there is none.
        /// </summary>
        private async Task<Model.Osciloscopio.Referencia> AbrirReferencia(int oid, bool online)
        {
            if (online)
            {
                var api = Aplicativo.GetService<WebApiService>();
                Result<Model.Osciloscopio.Referencia> objReferencia = new Result<Model.Osciloscopio.Referencia>();

                var sucesso = await api.RetornarReferenciaAsync(oid, objReferencia);
                return objReferencia.Value;

            }
            else
            {
                using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer))
                {
                    var xpoReferencia = dataSession.FindObject<Dados.Osciloscopio.Referencia>(Dados.Osciloscopio.Referencia.Fields.Oid == oid);

                    byte[] foto;
                    string caminhoFoto = "";

                    if (File.Exists(caminhoFoto))
                    {
                        foto = File.ReadAllBytes(caminhoFoto);
                    }
                    else
                    {
                        foto = null;
                    }

                    // The profile query is projected straight into a model object, and
                    // FirstOrDefault keeps at most one match.
                    var perfis = new XPQuery<Dados.Osciloscopio.PerfilOnline>(dataSession);
                    var perfil = perfis.Where(p => p.Scanner == xpoReferencia.Scanner)
                    .Select(p => new Model.Osciloscopio.PerfilOnline()
                    {
                        Serial = p.Scanner,
                        Nome = p.Nome,
                        Empresa = p.Empresa,
                        Site = p.Site,
                        Foto = foto,
                        CaminhoFoto = caminhoFoto
                    }).FirstOrDefault();

                    // The local model carries the stored waveform data, date and status, which the
                    // oscilloscope presenter receives in OnAbrirReferencia.
                    Model.Osciloscopio.Referencia model = new Model.Osciloscopio.Referencia()
                    {
                        Serial = xpoReferencia.Scanner,
                        VersaoFirmware = xpoReferencia.VersaoFirmware,
                        Marca = xpoReferencia.Marca,
                        Modelo = xpoReferencia.Modelo,
                        Ano = xpoReferencia.Ano,
                        Descricao = xpoReferencia.Descricao,
                        Sensor = xpoReferencia.Sensor,
                        Outros = xpoReferencia.Outros,
                        Dados = xpoReferencia.Dados,
                        DataCadastro = xpoReferencia.DataCadastro,
                        PerfilOnline = perfil,
                        Status = xpoReferencia.Status
                    };

                    return model;

                }
            }

        }

        /// <summary>
        /// Hides every action and navigation button and disables both paging buttons. Callers run
        /// it after changing selections, because the selection setters switch buttons back on.
        /// </summary>
        private void esconderBotao()
        {
            ExibirBtnDados = false;
            ExibirBtnModelo = false;
            ExibirBtnVoltarModelos = false;
            ExibirBtnVoltarMarcas = false;
            ExibirBtnTeste = false;
            ExibirBtnEditarTeste = false;
            ExibirBtnExcluirTeste = false;
            HabilitarPaginaAnterior = false;
            HabilitarPaginaProximo = false;
            ExibirBtnSalvarLocal = false;
        }

        /// <summary>
        /// Chooses the buttons by which list is visible. The online list offers only save-local,
        /// while the local list offers edit, delete and back-to-models. Either way the open button
        /// is shown, even when the selection was just cleared.
        /// </summary>
        private void habilitarBotoes()
        {
            if (ExibirlstDadosOnline)
            {
                ExibirBtnSalvarLocal = true;
                ExibirBtnExcluirTeste = false;
                ExibirBtnEditarTeste = false;
                ExibirBtnVoltarModelos = false;
            }
            else
            {
                ExibirBtnSalvarLocal = false;
                ExibirBtnExcluirTeste = true;
                ExibirBtnEditarTeste = true;
                ExibirBtnVoltarModelos = true;
            }
            ExibirBtnTeste = true;
        }
    #endregion
    }
}
