using System;
using System.Timers;
using NLog;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Util;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    /// <summary>
    /// Teste da tela de leituras quando foi aberta outra tela e depois cancelada
    /// </summary>
    [AjusteDebug("Teste tela de leituras cancelar")]
    public class TesteTelaLeiturasCancelar : AjusteSimulacao
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(TesteTelaLeiturasCancelar).FullName);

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
        public TesteTelaLeiturasCancelar()
        {
            // The 1 ms interval is only a starting value. Iniciar sets the real interval before
            // the first Start.
            timer = new System.Timers.Timer(1);
            timer.Elapsed += Timer_Elapsed;
        }

        /// <summary>
        /// Inicia a tela de leituras
        /// </summary>
        public override void Iniciar()
        {
            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            valor = 0;
            estadoValor = 6;
            // proximaTela lets Timer_Elapsed send the second screen only once. Later ticks find it
            // false and do nothing, even though AutoReset keeps the timer firing.
            proximaTela = true;

            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Cfg_1_0008");
            Raven.ScannerDiesel.Core.Kernel.Dados d = Raven.ScannerDiesel.Core.Kernel.Dados.DadosScanner;
            // Each reading is "Lt_", a six-character id, a two-digit unit id and an eight-digit
            // value. Here the values start at 0 (valor) and 6 (estadoValor).
            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_000000" + d.EnumUnidades["Unit_Rpm"].ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_000301" + d.EnumUnidades["Unit_Porcento"].ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_120000" + d.IDUnidadeEstado.ToHexString(2) + estadoValor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_020002" + d.IDUnidadeVolts.ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_020100" + d.IDUnidadeVolts.ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_020200" + d.IDUnidadeVolts.ToHexString(2) + valor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_3BA600" + d.IDUnidadeEstado.ToHexString(2) + estadoValor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_3B7600" + d.IDUnidadeEstado.ToHexString(2) + estadoValor.ToHexString(8));
            bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_3B7700" + d.IDUnidadeEstado.ToHexString(2) + estadoValor.ToHexString(8));

            //Inicia o teste na próxima tela para forçar processamento na thread de processamento do timer
            timer.Interval = 10000;
            // Timer_Elapsed runs on a thread-pool thread, so the second screen arrives 10 s later
            // from a different thread than the one that called Iniciar.
            timer.Start();
        }

        /// <summary>
        /// Efetua ajuste dos parâmetros irá ser chamada pelo BluetoothSimulado
        /// </summary>
        /// <param name="Args"></param>
        public override bool EfetuaAjuste(String Args)
        {
            // Stopping first keeps a tick from sending the second screen while an argument is
            // being handled. Starting again after Stop waits the full 10 s.
            timer.Stop();
            logger.Debug(Args);
            if (Args == "[TelaLeiturasCancelar]_Continuar")
            {
                //Sai da tela de leituras parando o timer para nao dar refresh
                bt.ComandoRecebido("Ajuste", "OK");
                return true;
            }
            if (Args == "[TelaLeiturasCancelar]_Cancelar")
            {
                //Retorna leituras
                bt.ComandoRecebido("Ajuste", "Cancelado");
                return true;
            }
            else if (Args == "MsgBox_OK" || Args == "MsgBox_SIM" || Args == "MsgBox_NAO")
            {
                //Retorna leituras
                bt.ComandoRecebido("Ajuste", "OK");
                return true;
            }

            // Only arguments not matched above restart the timer. Continuar, Cancelar and message
            // box answers leave it stopped and return true.
            timer.Start();
            return false;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed can still be raised just after Stop, so a tick that arrives once the timer
            // is disabled is ignored.
            if (timer.Enabled)
            {
                if (proximaTela)
                {
                    proximaTela = false;
                    Raven.ScannerDiesel.Core.Kernel.Dados d = Raven.ScannerDiesel.Core.Kernel.Dados.DadosScanner;
                    bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Cfg_1_0002");
                    // valor is never changed in this class, so these readings always carry 0.
                    bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_000501" + d.EnumUnidades["Unit_Porcento"].ToHexString(2) + valor.ToHexString(8));
                    bt.ComandoRecebido("Ajuste", "[TelaLeiturasCancelar]Lt_000701" + d.EnumUnidades["Unit_Porcento"].ToHexString(2) + valor.ToHexString(8));
                }
            }
        }
    }
}
