/*
 * Takes an async function delegate through a void method, so callers cannot await its completion.
 */
using System;
using System.Threading.Tasks;

namespace Client.Management.ExportImport.Internal.Import
{
    public interface IInvoker
    {
        void InvokeAsyncFunction(Func<Task> function);
    }
}
