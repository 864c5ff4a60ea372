/*
 * Holds the horizontal time settings: a shown flag, a byte scale, a percentage position, and line
 * and move flags. The constructor starts at scale 1 and position 50, with the settings shown and
 * the line hidden.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosTempo : BaseNotifyPropertyChanged
    {
        private bool _Exibir;
        public bool Exibir
        {
            get { return _Exibir; }
            set { ChangeProperty(ref _Exibir, value); }
        }

        private byte _Escala;
        public byte Escala
        {
            get { return _Escala; }
            set { ChangeProperty(ref _Escala, value); }
        }

        /// <summary>
        /// Em % 0 - 100
        /// </summary>
        private int _Posicao;
        /// <summary>
        /// Nothing clamps the value, so numbers outside that range are stored as given. The
        /// constructor's 50 is the midpoint.
        /// </summary>
        public int Posicao
        {
            get { return _Posicao; }
            set { ChangeProperty(ref _Posicao, value); }
        }


        private bool _ExibirLinha;
        public bool ExibirLinha
        {
            get { return _ExibirLinha; }
            set { ChangeProperty(ref _ExibirLinha, value); }
        }

        
        private bool _PosicaoMover;
        public bool PosicaoMover
        {
            get { return _PosicaoMover; }
            set { ChangeProperty(ref _PosicaoMover, value); }
        }
        
        public DadosTempo()
        {
            Escala = 1;
            Posicao = 50;
            ExibirLinha = false;
            Exibir = true;
        }
    }
}
