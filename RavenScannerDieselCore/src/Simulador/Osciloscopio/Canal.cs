/*
 * Holds one channel's voltage scale (6 unless set) and flags; StatusCanal packs filter, peak
 * detect, AC coupling and auto range into bits 1, 2, 4 and 8.
 */
namespace Raven.ScannerDiesel.Core.Simulador.Osciloscopio {

    public class Canal {


        public int EscalaTensao { get; set; } = 6;

        public bool AutoRange { get; set; }

        public bool AcoplamentoCA { get; set; }

        public bool DetectaPico { get; set; }

        public bool FiltroAtivo { get; set; }

        public int StatusCanal() {
            return (FiltroAtivo ? 1 : 0) | (DetectaPico ? 2 : 0) | (AcoplamentoCA ? 4 : 0) | (AutoRange ? 8 : 0);

        }

    }

}
