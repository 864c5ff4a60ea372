/*
 * Extends the channel settings with a byte time scale and a data-present flag. The base
 * constructor runs first, so the 800 samples and Posicao 2048 already exist before EscalaTempo
 * becomes 1.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosReferencia : DadosCanal
    {
        private byte _EscalaTempo;
        public byte EscalaTempo
        {
            get { return _EscalaTempo; }
            set { ChangeProperty(ref _EscalaTempo, value); }
        }

        private bool _ExisteDados;
        public bool ExisteDados
        {
            get { return _ExisteDados; }
            set { ChangeProperty(ref _ExisteDados, value); }
        }

        public DadosReferencia()
        { 
            EscalaTempo = 1;
        }
    }
}
