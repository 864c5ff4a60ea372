/*
 * Holds the live trigger configuration: display and on/off flags, the float PosicaoCanal, pulse
 * and slope options, the selected channel and its inversion, plus status, voltage, size and two
 * refresh counters. The constructor selects channel 0, shows the trigger with its line hidden, and
 * sets PosicaoCanal mid-range. Nine of its values have same-named, same-typed counterparts in
 * DadosTriggerHistorico, so a saved trigger can be filled from this object field by field.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosTrigger : BaseNotifyPropertyChanged
    {
        private bool _Exibir;
        public bool Exibir
        {
            get { return _Exibir; }
            set { ChangeProperty(ref _Exibir, value); }
        }


        private bool _OnOff;
        public bool OnOff
        {
            get { return _OnOff; }
            set { ChangeProperty(ref _OnOff, value); }
        }

        
        private bool _ExibirLinha;
        public bool ExibirLinha
        {
            get { return _ExibirLinha; }
            set { ChangeProperty(ref _ExibirLinha, value); }
        }


        /// <summary>
        /// PosicaoCanal starts at PontosVertical / 2 = 2048, the same value DadosCanal.Posicao
        /// gets, stored here as 2048f.
        /// </summary>
        private float _PosicaoCanal;
        public float PosicaoCanal
        {
            get { return _PosicaoCanal; }
            set { ChangeProperty(ref _PosicaoCanal, value); }
        }

        
        /// <summary>
        /// PosicaoAlvo and PosicaoMover are independent flags. The constructor writes only
        /// PosicaoAlvo, and PosicaoMover keeps its default of false.
        /// </summary>
        private bool _PosicaoAlvo;
        public bool PosicaoAlvo
        {
            get { return _PosicaoAlvo; }
            set { ChangeProperty(ref _PosicaoAlvo, value); }
        }


        private bool _PosicaoMover;
        public bool PosicaoMover
        {
            get { return _PosicaoMover; }
            set { ChangeProperty(ref _PosicaoMover, value); }
        }


        /// <summary>
        /// This Atenuacao is separate from each channel's DadosCanal.Atenuacao. The constructor
        /// does not set it, so it starts at 0 rather than 1.
        /// </summary>
        private int _Atenuacao;
        public int Atenuacao
        {
            get { return _Atenuacao; }
            set { ChangeProperty(ref _Atenuacao, value); }
        }

        private bool _TipoPulso;
        public bool TipoPulso
        {
            get { return _TipoPulso; }
            set { ChangeProperty(ref _TipoPulso, value); }
        }


        private bool _Modo;
        public bool Modo
        {
            get { return _Modo; }
            set { ChangeProperty(ref _Modo, value); }
        }


        private bool _QuandoPulsoMenor;
        public bool QuandoPulsoMenor
        {
            get { return _QuandoPulsoMenor; }
            set { ChangeProperty(ref _QuandoPulsoMenor, value); }
        }


        private bool _InclicacaoSubida;
        public bool InclinacaoDescida
        {
            get { return _InclicacaoSubida; }
            set { ChangeProperty(ref _InclicacaoSubida, value); }
        }

        /// <summary>
        /// CanalSelecionado is stored as given, and nothing here checks it against the three
        /// channels kept elsewhere.
        /// </summary>
        private int _CanalSelecionado;
        public int CanalSelecionado
        {
            get { return _CanalSelecionado; }
            set { ChangeProperty(ref _CanalSelecionado, value); }
        }


        private bool _CanalInvertido;
        public bool CanalInvertido
        {
            get { return _CanalInvertido; }
            set { ChangeProperty(ref _CanalInvertido, value); }
        }

        
        private int _Status;
        public int Status
        {
            get { return _Status; }
            set { ChangeProperty(ref _Status, value); }
        }

        
        private float _Tensao;
        public float Tensao
        {
            get { return _Tensao; }
            set { ChangeProperty(ref _Tensao, value); }
        }


        private int _Tamanho;
        public int Tamanho
        {
            get { return _Tamanho; }
            set { ChangeProperty(ref _Tamanho, value); }
        }


        /// <summary>
        /// TempoAtualizar and TensaoAtualizar are not set by the constructor, so both start at 0.
        /// </summary>
        private int _TempoAtualizar;
        public int TempoAtualizar
        {
            get { return _TempoAtualizar; }
            set { ChangeProperty(ref _TempoAtualizar, value); }
        }


        private int _TensaoAtualizar;
        public int TensaoAtualizar
        {
            get { return _TensaoAtualizar; }
            set { ChangeProperty(ref _TensaoAtualizar, value); }
        }

        public DadosTrigger()
        {
            // CanalSelecionado = 0 and PosicaoAlvo = false repeat the defaults, but they go
            // through the setters, so ChangeProperty is called.
            CanalSelecionado = 0;
            PosicaoAlvo = false;
            PosicaoCanal = DadosOsciloscopio.PontosVertical / 2;
            ExibirLinha = false;
            Exibir = true;
        }
    }
}
