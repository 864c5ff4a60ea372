/*
 * A reading that sweeps an accelerator-pedal position up and down in steps of 10 between 0 and
 * 100, moving once per ExecutarLeitura before sending the value.
 */
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class LeituraSimulacaoPosicaoPedalAcelerador : LeituraSimulacao
    {
        /// <summary>
        /// Starts false, so the first call moves down; it flips at each end.
        /// </summary>
        private bool incrementar;
        private const int Inc = 10;
        private const int Min = 0;
        private const int Max = 100;

        public LeituraSimulacaoPosicaoPedalAcelerador(string Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, string Unidade, int Valor) : this(DadosScanner.EnumLeituras[Identificador], CasasDecimais, ValorMinimo, ValorMaximo, DadosScanner.EnumUnidades[Unidade], Valor)
        {
        }

        public LeituraSimulacaoPosicaoPedalAcelerador(int Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, int Unidade, int Valor) : base(Identificador, CasasDecimais, ValorMinimo, ValorMaximo, Unidade, Valor)
        {
        }

        public override void ExecutarLeitura(SimuladorBluetooth bt)
        {
            // Bounds come from the constants, not from ValorMinimo or ValorMaximo. A start of 55
            // gives 45, 35 ... 5, then -5 is clamped to 0 and the sweep rises 10, 20 ... 100.
            this.Valor += this.incrementar ? LeituraSimulacaoPosicaoPedalAcelerador.Inc : -LeituraSimulacaoPosicaoPedalAcelerador.Inc;
            if (this.Valor >= LeituraSimulacaoPosicaoPedalAcelerador.Max)
            {
                this.incrementar = false;
                this.Valor = LeituraSimulacaoPosicaoPedalAcelerador.Max;
            }
            else if (this.Valor <= 0) {
                this.incrementar = true;
                this.Valor = 0;
            }
            base.ExecutarLeitura(bt);
        }
    }
}
