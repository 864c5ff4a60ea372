/*
 * Simulates a numeric setting the user edits. Iniciar sends a header with the range, the step or
 * decimals and a mode, then the current value, while the waiting timer runs. EfetuaAjuste accepts
 * either a whole new value, answered with a warning prompt, or step requests, and ends when the
 * prompt is acknowledged. valorAtual keeps the last value across runs.
 */
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class AjusteSimulacaoMudaValor : AjusteSimulacao
    {
        private readonly int textoExplicativo;
        private readonly int unidade;
        private int valorAtual;
        private readonly int valorMinimo;
        private readonly int valorMaximo;
        private readonly int incremento;
        private readonly bool notificarMudanca;
        /// <summary>
        /// When true, the header carries casasDecimais and mode 02, and step replies echo the new
        /// value instead of Set_OK.
        /// </summary>
        private readonly bool valorScanner;
        private readonly int casasDecimais;

        /// <summary>
        /// Maps the names to ids and forwards to the integer constructor.
        /// </summary>
        public AjusteSimulacaoMudaValor(SimuladorBluetooth bt, string Identificador, int Tipo, string Texto, string TextoExplicativo, int Unidade, int ValorAtual, int ValorMinimo, int ValorMaximo, int Incremento, bool NotificarMudanca = false, bool ValorScanner = false, int CasasDecimais = 0) : this(bt, DadosScanner.EnumAjustes[Identificador], Tipo, DadosScanner.EnumTextos[Texto], DadosScanner.EnumTextos[TextoExplicativo], Unidade, ValorAtual, ValorMinimo, ValorMaximo, Incremento, NotificarMudanca, ValorScanner, CasasDecimais)
        {

        }
        public AjusteSimulacaoMudaValor(SimuladorBluetooth bt, int Identificador, int Tipo, int Texto, int TextoExplicativo, int Unidade, int ValorAtual, int ValorMinimo, int ValorMaximo, int Incremento, bool NotificarMudanca, bool ValorScanner, int CasasDecimais) : base(bt, Identificador, Tipo, Texto)
        {
            this.textoExplicativo = TextoExplicativo;
            this.unidade = Unidade;
            this.valorAtual = ValorAtual;
            this.valorMinimo = ValorMinimo;
            this.valorMaximo = ValorMaximo;
            this.incremento = Incremento;
            this.notificarMudanca = NotificarMudanca;
            this.valorScanner = ValorScanner;
            this.casasDecimais = CasasDecimais;
        }

        public override void Iniciar()
        {
            this.bt.ComandoRecebido("Ajuste_Iniciar", "OK");

            // Header fields in order: text id, unit, minimum, maximum, then casasDecimais or
            // incremento, then the mode. The mode is 02 for valorScanner, otherwise 01 or 00
            // according to notificarMudanca.
            this.bt.ComandoRecebido("Ajuste", "MudaValor_" + this.textoExplicativo.ToHexString(4) + "_" + this.unidade.ToHexString(2) + "_" + this.valorMinimo.ToHexString(8) + "_" + this.valorMaximo.ToHexString(8) + "_" + (this.valorScanner ? this.casasDecimais : this.incremento).ToHexString(8) + "_" + (this.valorScanner ? "02" : (this.notificarMudanca ? "01" : "00")));
            this.IniciarWaitingTimer();
            this.bt.ComandoRecebido("Ajuste", "MudaValor_" + this.valorAtual.ToHexString(8));
        }

        public override bool EfetuaAjuste(string Args)
        {
            if (Args.StartsWith("MudaValor_"))
            {
                // Parses the piece after the first underscore as hex. For example,
                // MudaValor_0000001E gives 30 and FFFFFFFF gives -1. Text that is not hex throws
                // FormatException.
                this.valorAtual = System.Convert.ToInt32(Args.Split('_')[1], 16);
                this.bt.ComandoRecebido("Ajuste", "MsgBox_" + this.IDTexto("TXT_DesligueIgnicaoAtencao", 4));
                return false;
            }

            // Falls through to the final return true after OK.
            if (Args == "MsgBox_OK")
            {
                this.bt.ComandoRecebido("Ajuste", "OK");
                this.PararWaitingTimer();
            }

            if (Args == "Set_Inc" || Args == "Set_Dec")
            {
                // The step is applied as is; valorMinimo and valorMaximo only appear in the
                // header. For example, 95 plus a step of 10 gives 105 whatever the maximum.
                this.valorAtual += Args == "Set_Inc" ? this.incremento : -this.incremento;
                if (this.valorScanner)
                    this.bt.ComandoRecebido("Ajuste", "Set_" + this.valorAtual.ToHexString(8));
                else
                    this.bt.ComandoRecebido("Ajuste", "Set_OK");
                return false;
            }
            // Reached after MsgBox_OK and for any unrecognised Args, which gets no reply.
            return true;
        }
    }
}
