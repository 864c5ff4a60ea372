/*
 * Simulates a speed reading that moves by 10 on each timer tick between 40 and 100, holds at each
 * end for six ticks and then reverses, before handing the value to the base reading.
 */
using static Raven.ScannerDiesel.Core.Kernel.Dados;
namespace Raven.ScannerDiesel.Core.Simulador
{
    public class LeituraSimulacaoVelocidade : LeituraSimulacao
    {
        public LeituraSimulacaoVelocidade(string Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, string Unidade, int Valor)
            : this(DadosScanner.EnumLeituras[Identificador], CasasDecimais, ValorMinimo, ValorMaximo, DadosScanner.EnumUnidades[Unidade], Valor)
        {
        }

        private bool incrementar;
        /// <summary>
        /// Starts at 100, above the hold limit of 6, so the very first tick already moves the
        /// value.
        /// </summary>
        private int repetir = 100;

        public LeituraSimulacaoVelocidade(int Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, int Unidade, int Valor)
            : base(Identificador, CasasDecimais, ValorMinimo, ValorMaximo, Unidade, Valor)
        {
        }

        public override void ExecutarLeitura(SimuladorBluetooth bt)
        {
            if (repetir < 6)
            {
                repetir += 1;
            }
            else
            {
                // incrementar starts false, so the value first falls: from 70 it goes 60, 50, then
                // 40, where it is clamped and held for six ticks before it climbs again.
                Valor += incrementar ? 10 : -10;
                if (Valor >= 100)
                {
                    incrementar = false;
                    Valor = 100;
                    repetir = 0;
                }
                else if (Valor <= 40)
                {
                    incrementar = true;
                    Valor = 40;
                    repetir = 0;
                }
            }
            base.ExecutarLeitura(bt);
        }
    }
}
