/*
 * Declares device-level actions: a BeforeExit event, shutdown, running a command text, a cache
 * path and file sharing.
 */
using System;

namespace Raven.ScannerDiesel.Core.Services
{
    public interface IDispositivoService : IService
    {
        event EventHandler BeforeExit;

        void Desligar();

        void Executar(string Comando);

        string CachePath { get; }

        /// <summary>
        /// TentarAbrir defaults to false when omitted.
        /// </summary>
        void CompartilharArquivo(string Arquivo, string Titulo, bool TentarAbrir = false);
    }
}
