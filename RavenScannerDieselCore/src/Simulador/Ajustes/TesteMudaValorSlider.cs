using System;
using System.Timers;
using NLog;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Util;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    /// <summary>
    /// Leituras, testa mudança de Label, pressionando _Continuar
    /// </summary>
    [AjusteDebug("Teste muda valor slider")]
    public class TesteMudaValorSlider : AjusteSimulacao
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(TesteMudaValorSlider).FullName);

        /// <summary>
        /// Variáveis usadas na simulação, atualizadas no Timer_Elapsed
        /// </summary>
        int valor;
        int estadoValor;
        /// <summary>
        /// Timer para alterar os valores simulados ao longo do tempo
        /// </summary>
        System.Timers.Timer timer;
        /// <summary>
        /// Variável de controle para indicar se a simulação vai para próxima tela (para ser efetuado no evento do Timer) ou
        /// se é para atualizar as leituras na mesma tela
        /// </summary>
        bool proximaTela;

        /// <summary>
        /// Construtor da Classe
        /// </summary>
        public TesteMudaValorSlider()
        {
            // The 1 ms interval is only a starting value. Iniciar sets 100 ms before starting.
            timer = new System.Timers.Timer(1);
            timer.Elapsed += Timer_Elapsed;
        }

        /// <summary>
        /// Inicia a tela de leituras
        /// </summary>
        public override void Iniciar()
        {
            // State is reset before Ajuste_Iniciar is sent, so nothing sent after it sees values
            // from a previous run.
            valor = 0;
            estadoValor = 6;
            proximaTela = true;

            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            Raven.ScannerDiesel.Core.Kernel.Dados d = Raven.ScannerDiesel.Core.Kernel.Dados.DadosScanner;
            // Slider setup for the first screen. The first Continuar replaces it with a second Ini
            // carrying other parameters.
            bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Ini_0008_" + d.EnumUnidades["Unit_Porcento"].ToHexString(2) + "_01_FFFFFFE7_00000000_00000005_FFFFFFE7_0");
            bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_000000" + d.EnumUnidades["Unit_Rpm"].ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_000001" + d.EnumUnidades["Unit_Rpm"].ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_000301" + d.EnumUnidades["Unit_Porcento"].ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_120000" + d.IDUnidadeEstado.ToHexString(2) + estadoValor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_020002" + d.IDUnidadeVolts.ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_020100" + d.IDUnidadeVolts.ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_3BA600" + d.IDUnidadeEstado.ToHexString(2) + estadoValor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_020200" + d.IDUnidadeVolts.ToHexString(2) + valor.ToHexString(8));

            //Inicia o teste na próxima tela para forçar processamento na thread de processamento do timer
            timer.Interval = 100;
            // Each 100 ms tick increments valor and resends the readings, so the values climb by
            // about 10 per second while the timer runs.
            timer.Start();
        }

        /// <summary>
        /// Efetua ajuste dos parâmetros irá ser chamada pelo BluetoothSimulado
        /// </summary>
        /// <param name="Args"></param>
        public override bool EfetuaAjuste(String Args)
        {
            // Every argument stops the refresh. Only MudaValor and message box answers restart it,
            // so Cancelar, Continuar and unknown arguments leave the readings frozen.
            timer.Stop();
            if (Args == "[MudaValorSlider]_Cancelar")
            {
                //Retorna leituras
                bt.ComandoRecebido("Ajuste", "Cancelado");
                return true;
            }
            // Args must not be null here, since StartsWith is called on it. Cancelar must match
            // exactly, while Continuar accepts any suffix.
            if (Args.StartsWith("[MudaValorSlider]_Continuar"))
            {
                // The first Continuar switches the slider to a second setup and returns false with
                // the timer still stopped. The next one leaves the screen with OK and returns
                // true.
                if (proximaTela)
                {
                    Raven.ScannerDiesel.Core.Kernel.Dados d = Raven.ScannerDiesel.Core.Kernel.Dados.DadosScanner;
                    bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Ini_0008_" + d.EnumUnidades["Unit_Porcento"].ToHexString(2) + "_00_80000001_7FFFFFFE_000003E8_80000001_1");
                    proximaTela = false;
                }
                else
                {
                    //Sai da tela de leituras parando o timer para nao dar refresh
                    bt.ComandoRecebido("Ajuste", "OK");
                    return true;
                }
            }
            else if (Args.StartsWith("[MudaValorSlider]_MudaValor_"))
            {
                bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Set_OK");
                timer.Start();
            }
            else if (Args == "MsgBox_OK" || Args == "MsgBox_SIM" || Args == "MsgBox_NAO")
            {
                bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Set_OK");
                timer.Start();
            }

            return false;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A tick raised just after Stop is ignored.
            if (timer.Enabled)
            {
                // valor starts at 0, so after n ticks it equals n. At 100 ms per tick, 5 s of
                // refresh gives about 50.
                valor++;
                Raven.ScannerDiesel.Core.Kernel.Dados d = Raven.ScannerDiesel.Core.Kernel.Dados.DadosScanner;
                // This reading has the fixed unit id "00" after the id "000001" instead of a unit
                // looked up in DadosScanner.
                bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_00000100" + valor.ToHexString(8));
                bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_000001" + d.EnumUnidades["Unit_Rpm"].ToHexString(2) + valor.ToHexString(8));
                bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_000301" + d.EnumUnidades["Unit_Porcento"].ToHexString(2) + valor.ToHexString(8));
                bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_020002" + d.IDUnidadeVolts.ToHexString(2) + valor.ToHexString(8));
                bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_020100" + d.IDUnidadeVolts.ToHexString(2) + valor.ToHexString(8));
                bt.ComandoRecebido("Ajuste", "[MudaValorSlider]Lt_020200" + d.IDUnidadeVolts.ToHexString(2) + valor.ToHexString(8));
            }
        }
    }
}
