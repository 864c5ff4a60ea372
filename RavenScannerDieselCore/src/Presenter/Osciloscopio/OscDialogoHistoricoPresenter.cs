/*
 * Pages through a history array five entries at a time for a dialog. ShowAsync loads the array,
 * sets the slider maximum and picks the starting offset. Every assignment to IndexHistoricoSlider
 * reloads the five slot properties through carregarDados and refreshes button visibility through
 * atualizaBotao. This holds whether the assignment comes from ShowAsync, the slider or the back
 * and forward commands. Tapping an entry hands it to OsciloscopioPresenter under a guard that
 * drops overlapping taps. Clearing only sets LimparHistorico after a yes/no confirmation, and then
 * the dialog closes.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using NLog;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    public class OscDialogoHistoricoPresenter : BaseXFDialogPresenter<IOscDialogoHistoricoView>
    {
        /// <summary>
        /// Key passed to AsyncLock and AsyncRelease, so only one graph-open action runs at a time.
        /// </summary>
        private const string guardKey = "guard";
        private static readonly Logger logger = LogManager.GetLogger(typeof(OscDialogoMedidasPresenter).FullName);

        private string _Titulo;
        public string Titulo
        {
            get { return _Titulo; }
            set { this.ChangeProperty(ref this._Titulo, value); }
        }
        /// <summary>
        /// Whole history as given to ShowAsync; carregarDados reads a five-item window of it,
        /// starting at IndexHistoricoSlider.
        /// </summary>
        private DadosHistorico[] _Dados;
        public DadosHistorico[] Dados
        {
            get { return _Dados; }
            set { this.ChangeProperty(ref this._Dados, value); }
        }
        /// <summary>
        /// Set to true only when the user confirms clearing, and reset to false on each ShowAsync
        /// so an earlier confirmation does not carry over.
        /// </summary>
        private bool _LimparHistorico;
        public bool LimparHistorico
        {
            get { return _LimparHistorico; }
            set { this.ChangeProperty(ref this._LimparHistorico, value); }
        }
        private AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { this.ChangeProperty(ref this._CancelarCommand, value); }
        }
        private AsyncDelegateCommand _LimparHistoricoCommand;
        public AsyncDelegateCommand LimparHistoricoCommand
        {
            get { return _LimparHistoricoCommand; }
            set { this.ChangeProperty(ref this._LimparHistoricoCommand, value); }
        }
        private AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { this.ChangeProperty(ref this._VoltarCommand, value); }
        }
        private AsyncDelegateCommand _AvancarCommand;
        public AsyncDelegateCommand AvancarCommand
        {
            get { return _AvancarCommand; }
            set { this.ChangeProperty(ref this._AvancarCommand, value); }
        }
        private AsyncDelegateCommand<DadosHistorico> _AbrirGraficoHistoricoCommand;
        public AsyncDelegateCommand<DadosHistorico> AbrirGraficoHistoricoCommand
        {
            get { return _AbrirGraficoHistoricoCommand; }
            set { this.ChangeProperty(ref this._AbrirGraficoHistoricoCommand, value); }
        }
        /// <summary>
        /// DadosHistorico1 to DadosHistorico5 are the visible slots, holding Dados[offset] to
        /// Dados[offset + 4], or null where the array is shorter or the element is null.
        /// </summary>
        private DadosHistorico _DadosHistorico1;
        public DadosHistorico DadosHistorico1
        {
            get { return _DadosHistorico1; }
            set { this.ChangeProperty(ref this._DadosHistorico1, value); }
        }
        private DadosHistorico _DadosHistorico2;
        public DadosHistorico DadosHistorico2
        {
            get { return _DadosHistorico2; }
            set { this.ChangeProperty(ref this._DadosHistorico2, value); }
        }
        private DadosHistorico _DadosHistorico3;
        public DadosHistorico DadosHistorico3
        {
            get { return _DadosHistorico3; }
            set { this.ChangeProperty(ref this._DadosHistorico3, value); }
        }
        private DadosHistorico _DadosHistorico4;
        public DadosHistorico DadosHistorico4
        {
            get { return _DadosHistorico4; }
            set { this.ChangeProperty(ref this._DadosHistorico4, value); }
        }
        private DadosHistorico _DadosHistorico5;
        public DadosHistorico DadosHistorico5
        {
            get { return _DadosHistorico5; }
            set { this.ChangeProperty(ref this._DadosHistorico5, value); }
        }
        private DadosOsciloscopio _DadosOsciloscopio;
        public DadosOsciloscopio DadosOsciloscopio
        {
            get { return _DadosOsciloscopio; }
            set { this.ChangeProperty(ref this._DadosOsciloscopio, value); }
        }
        private bool _ExibirBotaoAvanco;
        public bool ExibirBotaoAvanco
        {
            get { return _ExibirBotaoAvanco; }
            set { this.ChangeProperty(ref this._ExibirBotaoAvanco, value); }
        }
        private bool _ExibirBotaoVoltar;
        public bool ExibirBotaoVoltar
        {
            get { return _ExibirBotaoVoltar; }
            set { this.ChangeProperty(ref this._ExibirBotaoVoltar, value); }
        }
        private bool _ExibirSlider;
        public bool ExibirSlider
        {
            get { return _ExibirSlider; }
            set { this.ChangeProperty(ref this._ExibirSlider, value); }
        }
        /// <summary>
        /// Copy of Dados.Length. Every paging check compares against it, and more than 5 entries
        /// means paging is needed.
        /// </summary>
        private int _TotalHistorico;
        public int TotalHistorico
        {
            get { return _TotalHistorico; }
            set { this.ChangeProperty(ref this._TotalHistorico, value); }
        }
        /// <summary>
        /// Zero-based offset of the first visible entry. Its setter also reloads the slots and
        /// button flags, so the increments in OnVoltar and OnAvancar repaint the page with no
        /// further calls.
        /// </summary>
        private int _IndexHistorico;
        public int IndexHistoricoSlider
        {
            get { return _IndexHistorico; }
            set
            {
                this.ChangeProperty(ref this._IndexHistorico, value);
                carregarDados();
                atualizaBotao();
            }
        }

        public OscDialogoHistoricoPresenter(Aplicativo Aplicativo)

            : base(Aplicativo)
        {
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
            LimparHistoricoCommand = new AsyncDelegateCommand(OnLimparHistorico);
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            AvancarCommand = new AsyncDelegateCommand(OnAvancar);
            AbrirGraficoHistoricoCommand = new AsyncDelegateCommand<DadosHistorico>(OnAbrirGraficoHistorico);
        }

        /// <summary>
        /// Dados and TotalHistorico must be assigned before IndexHistoricoSlider, because that
        /// setter reads both of them.
        /// </summary>
        public Task ShowAsync(string titulo, DadosOsciloscopio dadosOsciloscopio, DadosHistorico[] dados)
        {
            Titulo = titulo;
            this.DadosOsciloscopio = dadosOsciloscopio;
            this.Dados = dados;
            this.TotalHistorico = dados.Length;
            this.LimparHistorico = false;
            // Last valid offset, since a window of five starting there ends on the last entry: 12
            // entries give 7. With 5 or fewer entries the slider still gets a maximum of 1.
            int finalpaginacao = this.TotalHistorico > 5? TotalHistorico - 5 : 1;
            View.AtualizarSliderMaximo(finalpaginacao);
            // The selected index is treated as 1-based, hence the minus one, and it is clamped to
            // the last offset. With 12 entries, a selection of 4 starts at offset 3 (entries 4 to
            // 8), and 10 is clamped to 7 (entries 8 to 12). With 5 or fewer entries the offset is
            // 0.
            int iniciando = this.TotalHistorico > 5? DadosOsciloscopio.IndexHistoricoSelecionado <= finalpaginacao? DadosOsciloscopio.IndexHistoricoSelecionado - 1 : finalpaginacao: 0;
            this.IndexHistoricoSlider = iniciando;
            return ShowView();
        }

        private Task OnCancelar()
        {
            CloseView();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the localized oscLimparHistoricoConfirmar text; any answer other than Sim leaves
        /// the dialog open and the flag false.
        /// </summary>
        private async Task OnLimparHistorico()
        {
            IStringsService strings = Aplicativo.GetService<IStringsService>();
            var resposta = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("oscLimparHistoricoConfirmar"));
            if (resposta == RespostaDialogoConfirmacao.Sim)
            {
                this.LimparHistorico = true;
                await CloseView();
            }
        }

        /// <summary>
        /// Moves the window back one entry. The guard matches atualizaBotao, so the offset never
        /// drops below 0; at 0, only the button flags are refreshed.
        /// </summary>
        private Task OnVoltar()
        {
            if (TotalHistorico > 5 && IndexHistoricoSlider > 0)
            {
                IndexHistoricoSlider--;
            }
            atualizaBotao();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Forward counterpart. It stops at TotalHistorico - 5 (offset 7 for 12 entries), so the
        /// fifth slot stays inside the array.
        /// </summary>
        private Task OnAvancar()
        {
            if (TotalHistorico > 5 && IndexHistoricoSlider < TotalHistorico - 5)
            {
                IndexHistoricoSlider++;
            }
            atualizaBotao();
            return Task.CompletedTask;
        }

        private async Task OnAbrirGraficoHistorico(DadosHistorico objDadosHistorico)
        {
            // When the key is already held, AsyncLock fails and the tap is ignored instead of
            // being queued.
            if (!AsyncLock(guardKey))
                return;
            try
            {
                Aplicativo.GetPresenter<OsciloscopioPresenter>().AtualizaCanalHistorico(objDadosHistorico);
            }
            finally
            {
                // Released in finally, so an exception from AtualizaCanalHistorico does not leave
                // later taps blocked.
                AsyncRelease(guardKey);
            }
        }

        /// <summary>
        /// Fills each slot only when the array is long enough for it and the element is not null;
        /// otherwise the slot is cleared. The Length checks short-circuit before indexing, so with
        /// fewer than five entries at offset 0 the later slots are simply left empty. The Index
        /// written is the 1-based position in the whole history: offset 3 numbers the slots 4 to 8.
        /// It is stored on the DadosHistorico objects themselves, so the same objects inside Dados
        /// change as well.
        /// </summary>
        private void carregarDados()
        {
            if (this.Dados != null && this.Dados.Length > 0 && this.Dados[IndexHistoricoSlider] != null)
            {
                var item = this.Dados[IndexHistoricoSlider];
                this.DadosHistorico1 = item;
                this.DadosHistorico1.Index = IndexHistoricoSlider + 1;
            }
            else
            {
                DadosHistorico1 = null;
            }
            if (this.Dados != null && this.Dados.Length > 1 && this.Dados[IndexHistoricoSlider + 1] != null)
            {
                var item = this.Dados[IndexHistoricoSlider + 1];
                this.DadosHistorico2 = item;
                this.DadosHistorico2.Index = IndexHistoricoSlider + 2;
            }
            else
            {
                DadosHistorico2 = null;
            }
            if (this.Dados != null && this.Dados.Length > 2 && this.Dados[IndexHistoricoSlider + 2] != null)
            {
                var item = this.Dados[IndexHistoricoSlider + 2];
                this.DadosHistorico3 = item;
                this.DadosHistorico3.Index = IndexHistoricoSlider + 3;
            }
            else
            {
                DadosHistorico3 = null;
            }
            if (this.Dados != null && this.Dados.Length > 3 && this.Dados[IndexHistoricoSlider + 3] != null)
            {
                var item = this.Dados[IndexHistoricoSlider + 3];
                this.DadosHistorico4 = item;
                this.DadosHistorico4.Index = IndexHistoricoSlider + 4;
            }
            else
            {
                DadosHistorico4 = null;
            }
            if (this.Dados != null && this.Dados.Length > 4 && this.Dados[IndexHistoricoSlider + 4] != null)
            {
                var item = this.Dados[IndexHistoricoSlider + 4];
                this.DadosHistorico5 = item;
                this.DadosHistorico5.Index = IndexHistoricoSlider + 5;
            }
            else
            {
                DadosHistorico5 = null;
            }
        }

        /// <summary>
        /// Recomputes visibility. The slider and both arrows hide when there are 5 or fewer
        /// entries; with 12 entries at offset 7, Voltar shows and Avancar hides.
        /// </summary>
        private void atualizaBotao()
        {
            this.ExibirSlider = TotalHistorico > 5;
            this.ExibirBotaoVoltar = TotalHistorico > 5 && IndexHistoricoSlider > 0;
            this.ExibirBotaoAvanco = TotalHistorico > 5 && IndexHistoricoSlider < (TotalHistorico - 5);
        }
    }
}
