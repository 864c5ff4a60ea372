/*
 * Keeps a channel's settings together with a preallocated buffer of 8000 Valor entries, and turns
 * the attenuation setting into a localized label. The label is looked up through the strings
 * service on each read and is never cached.
 */
using Raven.ScannerDiesel.Core.Services;

namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public class DadosCanalHistorico
    {
        /// <summary>
        /// Sets attenuation, its mode and the voltage scale to 1 and Posicao to 2048, and fills
        /// each of the 8000 slots with a new Valor so that no slot starts out null.
        /// </summary>
        public DadosCanalHistorico()
        {
            Atenuacao = 1;
            AtenuacaoModo = 1;
            EscalaTensao = 1;
            Valores = new Valor[8000];
            for (int i = 0; i < 8000; i++)
            {
                Valores[i] = new Valor();
            }
            Posicao = 2048;
        }

        public int Posicao { get; set; }
        public bool OnOff { get; set; }
        public bool InverterOnOff { get; set; }
        public int EscalaTensao { get; set; }
        public int AtenuacaoModo { get; set; }
        public int Atenuacao { get; set; }
        public Valor[] Valores { get; set; }
        public int Centro { get; set; }

        public string AtenuacaoLabel
        {
            get
            {
                return retornaAtenuacaoLabel();
            }
        }

        /// <summary>
        /// Resolves IStringsService from Aplicativo.Instance on every call. AtenuacaoModo 1 maps
        /// Atenuacao 1, 10, 20 or 10000 to one of the oscAtenuacao_…x keys. Any other mode maps 1,
        /// 10, 100 or 1000 to the mV_A or V_A keys. Pairs not listed, such as mode 2 with 20,
        /// return an empty string.
        /// </summary>
        private string retornaAtenuacaoLabel()
        {
            IStringsService StringsService = Aplicativo.Instance.GetService<IStringsService>();
            if (AtenuacaoModo == 1)
            {
                switch (Atenuacao)
                {
                    case 1:
                        return StringsService.GetString("oscAtenuacao_1x");
                    case 10:
                        return StringsService.GetString("oscAtenuacao_10x");
                    case 20:
                        return StringsService.GetString("oscAtenuacao_20x");
                    case 10000:
                        return StringsService.GetString("oscAtenuacao_10000x");
                }
            }
            else
            {
                switch (Atenuacao)
                {
                    case 1:
                        return StringsService.GetString("oscAtenuacao_1mV_A");
                    case 10:
                        return StringsService.GetString("oscAtenuacao_10mV_A");
                    case 100:
                        return StringsService.GetString("oscAtenuacao_100mV_A");
                    case 1000:
                        return StringsService.GetString("oscAtenuacao_1V_A");
                }
            }
            return string.Empty;
        }
    }
}
