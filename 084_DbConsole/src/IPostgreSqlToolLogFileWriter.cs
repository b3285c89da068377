/*
 * Asynchronously disposable writer that queues lines and end markers per named log, with separate
 * activation and asynchronous deactivation.
 */
using System;
using System.Threading.Tasks;

namespace DbConsole
{
    internal interface IPostgreSqlToolLogFileWriter : IAsyncDisposable
    {
        void Activate();
        Task DeactivateAsync();
        void QueueEntry(string logName, string line = null);
        void QueueEndOfLog(string logName);
    }
}
