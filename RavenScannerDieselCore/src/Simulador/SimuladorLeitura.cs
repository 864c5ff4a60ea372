/*
 * Simulated sensor readings recompute Valor from the current time before the base class reports
 * it. The lambda probe switches between a low and a high level and adds random noise. The engine
 * speed follows a sine wave above a base value. String constructor overloads resolve names through
 * the DadosScanner tables before reaching the integer forms.
 */
using System;
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class LeituraSimulacaoSondaLambda : LeituraSimulacao
    {
        int low;
        int hi;
        int variacao;

        public enum UnidadeSonda
        {
            MilliVols,
            Volts
        }

        /// <summary>
        /// Maps the unit to its key in DadosScanner.EnumUnidades. It is static because the base
        /// constructor call uses it, and it throws on undefined enum values.
        /// </summary>
        static string GetUnidade(UnidadeSonda Unidade)
        {
            switch (Unidade)
            {
                case UnidadeSonda.MilliVols:
                    return "Unit_mV";
                case UnidadeSonda.Volts:
                    return "Unit_V";
                default:
                    throw new Exception("Valor inválido para unidade");
            }
        }

        Random rnd = new Random();
        public LeituraSimulacaoSondaLambda(string Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, UnidadeSonda Unidade, int Valor, bool TravarEmBaixa = false)
        : base(DadosScanner.EnumLeituras[Identificador], CasasDecimais, ValorMinimo, ValorMaximo, DadosScanner.EnumUnidades[GetUnidade(Unidade)], Valor)
        {
            // For Volts with 3 decimals, f is 1000, which gives low 100, hi 900 and variacao 50.
            var b = Unidade == UnidadeSonda.MilliVols ? 1000 : 1;

            var f = b * Math.Pow(10, CasasDecimais);
            low = (int)(f * 0.1);
            hi = (int)(f * 0.9);

            variacao = (int)(f * 0.1 / 2);

            // Making both levels equal locks the reading at the low level.
            if (TravarEmBaixa)
            {
                hi = low;
            }
        }

        public override void ExecutarLeitura(SimuladorBluetooth bt)
        {
            // The high level applies only during seconds divisible by 5. rnd.Next excludes its
            // upper bound, so the noise spans -variacao to variacao-1.
            var v = DateProvider.Now.Second % 5 == 0;
            Valor = (v ? hi : low) + rnd.Next(-variacao, variacao);
            base.ExecutarLeitura(bt);
        }
    }

    public class LeituraSimulacaoRotacaoMotor : LeituraSimulacao
    {
        int ValorBase;
        float ValorSin;

        public LeituraSimulacaoRotacaoMotor(string Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, string Unidade, int Valor)
        : this(DadosScanner.EnumLeituras[Identificador], CasasDecimais, ValorMinimo, ValorMaximo, DadosScanner.EnumUnidades[Unidade], Valor)
        {
        }

        /// <summary>
        /// Defaults to a base of 700 and a swing of 6000.
        /// </summary>
        public LeituraSimulacaoRotacaoMotor(int Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, int Unidade, int Valor)
        : this(Identificador, CasasDecimais, ValorMinimo, ValorMaximo, Unidade, Valor, 700, 6000)
        {
        }

        public LeituraSimulacaoRotacaoMotor(string Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, string Unidade, int Valor, int valorBase, float valorSin)
        : this(DadosScanner.EnumLeituras[Identificador], CasasDecimais, ValorMinimo, ValorMaximo, DadosScanner.EnumUnidades[Unidade], Valor, valorBase, valorSin)
        {
        }

        public LeituraSimulacaoRotacaoMotor(int Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, int Unidade, int Valor, int valorBase, float valorSin)
        : base(Identificador, CasasDecimais, ValorMinimo, ValorMaximo, Unidade, Valor)
        {
            this.ValorBase = valorBase;
            this.ValorSin = valorSin;
        }

        public override void ExecutarLeitura(SimuladorBluetooth bt)
        {
            // The phase is the seconds within the minute times 10/6, and v is rescaled from -1..1
            // to 0..1. At zero, v is 0.5, so with the defaults Valor is 700 + 3000 = 3700, and
            // overall it ranges from 700 to 6700.
            var v = (Math.Sin((DateProvider.Now.Second / 6.0f + DateProvider.Now.Millisecond / 6000f) * 10) + 1) / 2;
            Valor = ValorBase + (int)(ValorSin * v);
            base.ExecutarLeitura(bt);
        }
    }
}
