using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Runs filter threads to their end (see FilterChainRunner).
    /// </summary>
    public interface IFilterThreadRunnerService
    {
        Task ExecuteAsync(IFilterThread filterThread, CancellationToken ct);

        Task ExecuteAsync(IFilterThread filterThread, Action startedAction, CancellationToken ct);
    }
}
