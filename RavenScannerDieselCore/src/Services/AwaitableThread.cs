using System;
using System.Threading;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core
{
    public static class AwaitableThread
    {
        /// <summary>
        /// Runs the action on a new thread of its own, so a caller on the UI thread can wait for
        /// it without blocking the continuations it waits on. The task ends with the action's
        /// exception, if any.
        /// </summary>
        public static Task RunNewThread(Action Acao)
        {
            var tcs = new TaskCompletionSource<bool>();
            new Thread(() =>
            {
                try
                {
                    Acao();
                    tcs.SetResult(true);
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            }) { IsBackground = true }.Start();
            return tcs.Task;
        }
    }
}
