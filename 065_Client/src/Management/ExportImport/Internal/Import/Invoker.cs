/*
 * Queues an async function on the current thread's dispatcher and returns without waiting for it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Client.Management.ExportImport.Internal.Import
{
    public class Invoker : IInvoker
    {
        public void InvokeAsyncFunction(Func<Task> function)
        {
            Dispatcher.CurrentDispatcher.InvokeAsync(async () => { await function().ConfigureAwait(true); });
        }
    }
}
