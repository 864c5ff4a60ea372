/*
 * Simulates a two-stage byte transfer over bt. Iniciar reports the adjustment started and sends an
 * L request. Each reply passed to EfetuaAjuste either opens a transfer, sizing the buffer from the
 * length it carries, or stores a chunk and asks for the next, or ends. When the LR stage
 * completes, a C request follows. When the CR stage completes, or any other reply arrives, OK is
 * sent and true is returned. len, cer and pos carry the transfer between calls.
 */
using System;
using System.Linq;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes {
    [AjusteDebug("AutoAuth")]
    public class AutoAuth : AjusteSimulacao {
        const int BytesPorRequisicao = 500;

        int len;
        byte[] cer;
        int pos;

        public override void Iniciar() {
            bt.ComandoRecebido($"Ajuste_Iniciar", "OK");

            bt.ComandoRecebido($"Ajuste", $"[SGW]L_{"AUTOAUTH-ID-PLACEHOLDER"}_{"TF1160301J1763039"}_{"988675126MKK70939"}__{"TF1160301J1763039"}_{"04"}");
        }

        public override bool EfetuaAjuste(string Args) {

            if (Args.StartsWith("[SGW]L_OK") || Args.StartsWith("[SGW]C_OK_")) {
                string[] l = Args.Split('_');
                // Field 2 is the total byte count in hex: "[SGW]L_OK_1F4" gives len 500, one
                // request's worth.
                len = Convert.ToInt32(l[2], 16);
                cer = new byte[len];
                pos = 0;

                string cmd = Args.StartsWith("[SGW]L_OK") ? "LR" : "CR";

                bt.ComandoRecebido($"Ajuste", $"[SGW]{cmd}_{"0"}_{BytesPorRequisicao.ToHexString(maxCaracteres: 8)}");
            } else if (Args.StartsWith("[SGW]LR_") || Args.StartsWith("[SGW]CR_")) {
                string cmd = Args.StartsWith("[SGW]LR_") ? "LR" : "CR";

                string[] p = Args.Split('_');
                int qtd = Convert.ToInt32(p[1], 16);
                // Even indices 0, 2, 4… take each two-digit hex pair of field 2, yielding qtd
                // bytes; field 2 needs at least 2×qtd digits.
                byte[] c = Enumerable.Range(0, qtd * 2)
                                     .Where(x => x % 2 == 0)
                                     .Select(x => Convert.ToByte(p[2].Substring(x, 2), 16))
                                     .ToArray();

                Buffer.BlockCopy(c, 0, cer, pos, qtd);

                // pos grows by the count each reply reports, not by the 500 asked; with len 1200
                // and full chunks, requests go to offsets 0, 1F4 and 3E8.
                pos += qtd;
                if (pos < len) {
                    bt.ComandoRecebido($"Ajuste", $"[SGW]{cmd}_{pos.ToHexString(maxCaracteres: 8)}_{BytesPorRequisicao.ToHexString(maxCaracteres: 8)}");
                } else {
                    if (cmd == "LR") {
                        bt.ComandoRecebido($"Ajuste", "[SGW]C_112233445566778899001122334455667788990011223344556677889900AABB");
                    } else {
                        bt.ComandoRecebido($"Ajuste", "OK");
                        return true;
                    }


                }

            } else {
                bt.ComandoRecebido($"Ajuste", "OK");
                return true;
            }

            return false;
        }

    }


}
