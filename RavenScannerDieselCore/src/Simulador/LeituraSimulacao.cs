/*
 * Describes one simulated sensor reading, with its id, decimals, range, unit and current value,
 * and sends it as an Lt frame. Ativar either sends the value once or just marks the reading as
 * active, and Desativar clears that mark. The string constructors turn names into ids before
 * reaching the integer constructor.
 */
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class LeituraSimulacao
    {
        public int Identificador
        {
            get; private set;
        }
        public int CasasDecimais
        {
            get; private set;
        }
        public int ValorMinimo
        {
            get; private set;
        }
        public int ValorMaximo
        {
            get; private set;
        }
        public int Unidade
        {
            get; private set;
        }
        public bool Ativa
        {
            get; private set;
        }

        public int Valor
        {
            get; set;
        }

        public LeituraSimulacao(
            int Identificador,
            int CasasDecimais,
            int ValorMinimo,
            int ValorMaximo,
            int Unidade,
            int Valor)
        {
            this.Identificador = Identificador;
            this.CasasDecimais = CasasDecimais;
            this.ValorMinimo = ValorMinimo;
            this.ValorMaximo = ValorMaximo;
            this.Unidade = Unidade;
            this.Valor = Valor;
        }

        /// <summary>
        /// Here Valor names a state, so the reading carries its EnumEstados id rather than a
        /// measured number.
        /// </summary>
        public LeituraSimulacao(string Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, string Unidade, string Valor) : this(Identificador, CasasDecimais, ValorMinimo, ValorMaximo, Unidade, DadosScanner.EnumEstados[Valor])
        {
        }

        public LeituraSimulacao(string Identificador, int CasasDecimais, int ValorMinimo, int ValorMaximo, string Unidade, int Valor) : this(DadosScanner.EnumLeituras[Identificador], CasasDecimais, ValorMinimo, ValorMaximo, DadosScanner.EnumUnidades[Unidade], Valor)
        {
        }

        /// <summary>
        /// With UmaVez true, the value is sent at once and Ativa is left as it was; with false,
        /// nothing is sent here.
        /// </summary>
        public void Ativar(bool UmaVez, SimuladorBluetooth bt)
        {
            if (!UmaVez)
                this.Ativa = true;
            else
                this.ExecutarLeitura(bt);
        }

        public void Desativar()
        {
            this.Ativa = false;
        }

        public virtual void ExecutarLeitura(SimuladorBluetooth bt)
        {
            // Only Identificador and Valor go into the frame: the id through ToHexString(4),
            // directly followed by the value through ToHexString(8).
            bt.ComandoRecebido("Lt", this.Identificador.ToHexString(4) + this.Valor.ToHexString(8));
        }
    }
}
