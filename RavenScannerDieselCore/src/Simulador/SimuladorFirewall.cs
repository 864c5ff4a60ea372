/*
 * Simulates the device side of an unlock handshake by pushing scripted replies through
 * SimuladorBluetooth.ComandoRecebido. Conectar stores the system and sends the opening replies.
 * Ajuste then pulls an L block and a C block in chunks, keeping len, cer and pos across calls, and
 * on a T message it unlocks and connects the system. Conectar must run first, because Ajuste and
 * AjusteCancelar call sistema.Conectar.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Simulador
{
    class SimuladorFirewall
    {
        SimuladorBluetooth bt;
        SistemaBase sistema;
        const int BytesPorRequisicao = 500;
        /// <summary>
        /// These hold the transfer state of the current block: the expected byte count, the receive
        /// buffer and the next write offset. Each L_OK or C_OK message resets them.
        /// </summary>
        int len;
        byte[] cer;
        int pos;

        public bool Desbloqueado { get; set; }

        public SimuladorFirewall(SimuladorBluetooth simulador)
        {
            this.bt = simulador;
        }

        /// <summary>
        /// Because this is async void, control returns to the caller at the first await, and the
        /// last replies arrive about two seconds later.
        /// </summary>
        public async void Conectar(SistemaBase sistema)
        {
            this.sistema = sistema;

            bt.ComandoRecebido("Firewall", "0000");
            bt.ComandoRecebido("URC", "Waiting");
            await Task.Delay(1000);
            bt.ComandoRecebido("URC", "Waiting");
            await Task.Delay(1000);
            bt.ComandoRecebido("Conectar", "OK_11111");
            bt.ComandoRecebido("Ajuste_Iniciar", "OK");


            bt.ComandoRecebido("Ajuste", "[SGW]L_d095d2d030f511e78bf4140881c6fec8_TF1170919C15247_ZAREARBN6K7618374_18DA10F1_TF1170919C15240_1");
        }

        public void Ajuste(string args)
        {
            if (args.StartsWith("[SGW]L_OK") || args.StartsWith("[SGW]C_OK"))
            {
                // The third underscore field is the block length in hex, so 3E8 gives a 1000-byte
                // buffer.
                len = Convert.ToInt32(args.Split('_')[2], 16);
                cer = new byte[len];
                pos = 0;
                var argType = args.StartsWith("[SGW]L_OK") ? "LR" : "CR";
                bt.ComandoRecebido("Ajuste", $"[SGW]{argType}_0_{BytesPorRequisicao.ToHexString(8)}");
            }
            else if (args.StartsWith("[SGW]LR_") || args.StartsWith("[SGW]CR_"))
            {
                var argType = args.StartsWith("[SGW]LR_") ? "LR" : "CR";
                var argsArray = args.Split('_');
                var size = Convert.ToInt32(argsArray[1], 16);
                // Every even index below size*2 starts a two-character pair, and each pair is
                // parsed as one hex byte.
                var a = Enumerable.Range(0, size * 2).Where(x => x % 2 == 0).Select(x => Convert.ToByte(argsArray[2].Substring(x, 2), 16)).ToArray();
                Buffer.BlockCopy(a, 0, cer, pos, size);
                pos += size;
                // With a length of 1000 and replies of 500 bytes, the first chunk leaves pos at
                // 500 and requests offset 500, and the second chunk reaches 1000 and ends the
                // block.
                if (pos < len)
                {
                    bt.ComandoRecebido("Ajuste", $"[SGW]{argType}_{pos.ToHexString(8)}_{BytesPorRequisicao.ToHexString(8)}");
                }
                else
                {
                    // Finishing the L block starts the C block, and finishing the C block sends
                    // the final T message.
                    if (argType == "LR")
                    {
                        bt.ComandoRecebido("Ajuste", "[SGW]C_112233445566778899001122334455667788990011223344556677889900AABB");
                    }
                    else
                    {
                        bt.ComandoRecebido("Ajuste", "[SGW]T_1_363731323030");
                    }
                }
            }
            else if (args.StartsWith("[SGW]T_"))
            {
                bt.ComandoRecebido("Ajuste", "OK");
                Desbloqueado = true;
                bt.ComandoRecebido("Retorno", "0000");
                sistema.Conectar();
            }
        }

        /// <summary>
        /// Cancelling ends in the same unlocked, connected state as a completed T message.
        /// </summary>
        internal void AjusteCancelar()
        {
            bt.ComandoRecebido("Ajuste_Cancelar", "OK");
            Desbloqueado = true;
            bt.ComandoRecebido("Retorno", "0000");
            sistema.Conectar();
        }
    }
}
