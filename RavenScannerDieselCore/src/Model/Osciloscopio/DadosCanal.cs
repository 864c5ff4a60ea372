/*
 * Holds one channel's oscilloscope settings and a buffer of 800 Valor samples, with each settable
 * value stored through ChangeProperty from BaseNotifyPropertyChanged. The constructor sets
 * attenuation, attenuation mode and voltage scale to 1, fills every sample slot, and places
 * Posicao mid-range using DadosOsciloscopio.PontosVertical. AtenuacaoLabel then turns the mode and
 * attenuation pair into text from the strings service.
 */
using System.Text;
using Raven.ScannerDiesel.Core.Services;
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosCanal : BaseNotifyPropertyChanged
    {
        private int _Posicao;
        public int Posicao
        {
            get { return _Posicao; }
            set { ChangeProperty(ref _Posicao, value); }
        }

        
        private bool _OnOff;
        public bool OnOff
        {
            get { return _OnOff; }
            set { ChangeProperty(ref _OnOff, value); }
        }


        private bool _Mover;
        public bool Mover
        {
            get { return _Mover; }
            set { ChangeProperty(ref _Mover, value); }
        }


        private bool _AutoRange;
        public bool AutoRange
        {
            get { return _AutoRange; }
            set { ChangeProperty(ref _AutoRange, value); }
        }

        
        private bool _InverterOnOff;
        public bool InverterOnOff
        {
            get { return _InverterOnOff; }
            set { ChangeProperty(ref _InverterOnOff, value); }
        }


        private bool _MudaAcoplamento;
        public bool MudaAcoplamento
        {
            get { return _MudaAcoplamento; }
            set { ChangeProperty(ref _MudaAcoplamento, value); }
        }


        private int _EscalaTensao;
        public int EscalaTensao
        {
            get { return _EscalaTensao; }
            set { ChangeProperty(ref _EscalaTensao, value); }
        }
        
        private int _ModoAtenuacao;
        public int AtenuacaoModo
        {
            get { return _ModoAtenuacao; }
            set { ChangeProperty(ref _ModoAtenuacao, value); }
        }

        private int _Atenuacao;
        public int Atenuacao
        {
            get { return _Atenuacao; }
            set { ChangeProperty(ref _Atenuacao, value); }
        }

        /// <summary>
        /// 800 valores
        /// </summary>

        private Valor[] _Valores;
        /// <summary>
        /// The setter accepts any array, so code that indexes 0 to 799 relies on callers never
        /// assigning a shorter array or null.
        /// </summary>
        public Valor[] Valores
        {
            get { return _Valores; }
            set { ChangeProperty(ref _Valores, value); }
        }
        
        private int _Centro;
        public int Centro
        {
            get { return _Centro; }
            set { ChangeProperty(ref _Centro, value); }
        }


        private bool _MudaDetectaPico;
        public bool MudaDetectaPico
        {
            get { return _MudaDetectaPico; }
            set { ChangeProperty(ref _MudaDetectaPico, value); }
        }


        private bool _MudaFiltroPico;
        public bool MudaFiltroPico
        {
            get { return _MudaFiltroPico; }
            set { ChangeProperty(ref _MudaFiltroPico, value); }
        }

        public DadosCanal()
        {
            Atenuacao = 1;
            AtenuacaoModo = 1;
            EscalaTensao = 1;

            // The literal 800 equals DadosOsciloscopio.PontosHorizontal but is not tied to it, so
            // changing one leaves the other as it is.
            Valores = new Valor[800];
            for (int i = 0; i < 800; i++)
            {
                Valores[i] = new Valor();
            }

            // Integer division: 4096 / 2 = 2048.
            Posicao = DadosOsciloscopio.PontosVertical / 2;
        }

        /// <summary>
        /// There is no backing field or setter, so the label is recomputed on every read; for
        /// example, mode 1 with Atenuacao 10 returns the text for key oscAtenuacao_10x.
        /// </summary>
        public string AtenuacaoLabel { get { return retornaAtenuacaoLabel(); } }

        private string retornaAtenuacaoLabel()
        {
            // The service is fetched from Aplicativo.Instance on each read, so the label needs
            // that singleton to supply an IStringsService.
            IStringsService strings = Aplicativo.Instance.GetService<IStringsService>();
            if (AtenuacaoModo == 1)
            {
                switch (Atenuacao)
                {
                    case 1: return strings.GetString("oscAtenuacao_1x");
                    case 10: return strings.GetString("oscAtenuacao_10x");
                    case 20: return strings.GetString("oscAtenuacao_20x");
                    case 10000: return strings.GetString("oscAtenuacao_10000x");
                }
            }
            else
            {
                // Modes other than 1 accept 1, 10, 100 and 1000 rather than 1, 10, 20 and 10000.
                switch (Atenuacao)
                {
                    case 1: return strings.GetString("oscAtenuacao_1mV_A");
                    case 10: return strings.GetString("oscAtenuacao_10mV_A");
                    case 100: return strings.GetString("oscAtenuacao_100mV_A");
                    case 1000: return strings.GetString("oscAtenuacao_1V_A");
                }
            }
            // Unlisted pairs give an empty string; for example, mode 2 with Atenuacao 20 does,
            // because 20 appears only in the mode-1 table.
            return string.Empty;
        }
    }
}
