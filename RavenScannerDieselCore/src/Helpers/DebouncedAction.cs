using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Helpers
{   
    /// <summary>
    /// Runs the action only after a call is followed by the full delay with no newer call.
    /// </summary>
    public class DebouncedAction
    {
        private readonly Action actionToExecute;
        private readonly int delay;
        private CancellationTokenSource cts = new CancellationTokenSource();
        
        // Construtores

        public DebouncedAction(Action ActionToExecute, int MillisecondsDelay)
        {
            actionToExecute = ActionToExecute;
            delay = MillisecondsDelay;
        }

        // Metodos Publicos

        public async Task ExecuteAction()
        {
            try
            {
                // Cancel any delays that are hanging around
                var tokenSource = Interlocked.Exchange(ref cts, new CancellationTokenSource());
                tokenSource.Cancel();

                // Create a delay to cause the triggering action to be delayed for specified millisecs
                await Task.Delay(delay, cts.Token).ContinueWith(t => { actionToExecute(); },
                    CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch { }
        }        
    }
}
