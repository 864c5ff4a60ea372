/*
 * Enumerates the answers a confirmation dialog can return, including the dialog being closed.
 */
using NLog;
using System.Security.Cryptography.X509Certificates;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public enum RespostaDialogoConfirmacao { Sim, Nao, Ok, Continuar, Cancelar, DialogoFechado }
}
