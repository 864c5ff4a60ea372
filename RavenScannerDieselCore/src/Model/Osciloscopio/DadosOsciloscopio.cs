/*
 * Holds screen-wide oscilloscope settings and the fixed sample geometry that other model classes
 * read. DadosCanal and DadosTrigger use PontosVertical to start their positions at 2048, and
 * PontosHorizontal equals the number of samples DadosCanal allocates per channel. The remaining
 * members are run, single-shot, auto-set, theme, grid opacity, history and display values, each
 * stored through ChangeProperty and left at its type default.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosOsciloscopio : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// These are const values, which are copied into callers at compile time, so changing one
        /// requires rebuilding every assembly that reads it.
        /// </summary>
        public const int PontosVertical = 4096;
        public const int PontosHorizontal = 800;

        public const int DivisaoEscalaVertical = 102;
        public const int DivisaoEscalaHorizontal = 20;

        private int _OpacidadeGrid;
        public int OpacidadeGrid
        {
            get { return _OpacidadeGrid; }
            set { ChangeProperty(ref _OpacidadeGrid, value); }
        }


        private int _OpacidadeGridAtualizar;
        public int OpacidadeGridAtualizar
        {
            get { return _OpacidadeGridAtualizar; }
            set { ChangeProperty(ref _OpacidadeGridAtualizar, value); }
        }


        private int _TemaGrafico;
        public int TemaGrafico
        {
            get { return _TemaGrafico; }
            set { ChangeProperty(ref _TemaGrafico, value); }
        }

        private bool _SingleAtivo;
        public bool SingleAtivo
        {
            get { return _SingleAtivo; }
            set { ChangeProperty(ref _SingleAtivo, value); }
        }

        private bool _RunStop;
        public bool RunStop
        {
            get { return _RunStop; }
            set { ChangeProperty(ref _RunStop, value); }
        }

        private bool _AutoSetEmExecucao;
        public bool AutoSetEmExecucao
        {
            get { return _AutoSetEmExecucao; }
            set { ChangeProperty(ref _AutoSetEmExecucao, value); }
        }

        private bool _CanalAtivo;
        public bool CanalAtivo
        {
            get { return _CanalAtivo; }
            set { ChangeProperty(ref _CanalAtivo, value); }
        }
        
        /// <summary>
        /// Tela starts as null, because the constructor does not create a TelaOsciloscopio.
        /// </summary>
        private TelaOsciloscopio _Tela;
        public TelaOsciloscopio Tela
        {
            get { return _Tela; }
            set { ChangeProperty(ref _Tela, value); }
        }

        
        private int _TotalTelas;
        public int TotalTelas
        {
            get { return _TotalTelas; }
            set { ChangeProperty(ref _TotalTelas, value); }
        }

        
        private int _TotalHistorico;
        public int TotalHistorico
        {
            get { return _TotalHistorico; }
            set { ChangeProperty(ref _TotalHistorico, value); }
        }


        private bool _ExibirMenuPinca;
        public bool ExibirMenuPinca
        {
            get { return _ExibirMenuPinca; }
            set { ChangeProperty(ref _ExibirMenuPinca, value); }
        }


        private int _PosicaoInicialCanalHorizontal;
        public int PosicaoInicialCanalHorizontal
        {
            get { return _PosicaoInicialCanalHorizontal; }
            set { ChangeProperty(ref _PosicaoInicialCanalHorizontal, value); }
        }

        private int _IndexHistoricoSelecionado;
        public int IndexHistoricoSelecionado
        {
            get { return _IndexHistoricoSelecionado; }
            set { ChangeProperty(ref _IndexHistoricoSelecionado, value); }
        }

        /// <summary>
        /// EspessuraLinhaCanal defaults to 0f, because the constructor assigns no thickness.
        /// </summary>
        private float _EspessuraLinhaCanal;
        public float EspessuraLinhaCanal
        {
            get { return _EspessuraLinhaCanal; }
            set { ChangeProperty(ref _EspessuraLinhaCanal, value); }
        }

        public DadosOsciloscopio()
        {
            // This repeats the field's default of 0, but it goes through the setter, so
            // ChangeProperty is called.
            IndexHistoricoSelecionado = 0;
        }
    }
}
