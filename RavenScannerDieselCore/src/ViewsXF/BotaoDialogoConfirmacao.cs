/*
 * Dialog buttons as power-of-two values with named unions of them; SomenteTexto, 0, means no
 * buttons.
 */
using System.ComponentModel;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public enum BotaoDialogoConfirmacao
    {
        /// <summary>
        /// The single buttons are hidden from editor completion lists, leaving Ok and the
        /// combinations listed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Sim = 1,
        [EditorBrowsable(EditorBrowsableState.Never)]
        Nao = 2,
        [EditorBrowsable(EditorBrowsableState.Never)]
        Cancelar = 4,
        Ok = 8,
        [EditorBrowsable(EditorBrowsableState.Never)]
        Continuar = 16,
        /// <summary>
        /// SimNao is 3, SimNaoCancelar 7, OkCancelar 12 and ContinuarCancelar 20; test for a single
        /// button with (value &amp; Sim) != 0.
        /// </summary>
        SimNao = Sim | Nao,
        SimNaoCancelar = Sim | Nao | Cancelar,
        OkCancelar = Ok | Cancelar,
        ContinuarCancelar = Continuar | Cancelar,
        SomenteTexto = 0
    }
}
