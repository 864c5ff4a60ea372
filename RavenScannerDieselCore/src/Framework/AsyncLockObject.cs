using System.Collections.Generic;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Travas por chave que não bloqueiam: AsyncLock só obtém a trava se ela estiver livre.
    /// </summary>
    public class AsyncLockObject
    {
        private readonly HashSet<string> travas = new HashSet<string>();

        public bool AsyncLock(string key = null)
        {
            lock (travas)
                return travas.Add(key ?? "");
        }

        public void AsyncRelease(string key = null)
        {
            lock (travas)
                travas.Remove(key ?? "");
        }

        /// <summary>
        /// Espera a trava ficar livre e a obtém.
        /// </summary>
        public async Task AsyncLockWait(string key = null)
        {
            while (!AsyncLock(key))
                await Task.Delay(10);
        }
    }
}
