using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Runs a filter thread to its end through a FilterChainRunner.
    /// </summary>
    public class FilterThreadRunnerService : IFilterThreadRunnerService
    {
        public Task ExecuteAsync(IFilterThread filterThread, CancellationToken ct)
        {
            return new FilterChainRunner(filterThread).ExecuteAsync(ct);
        }

        public Task ExecuteAsync(IFilterThread filterThread, Action startedAction, CancellationToken ct)
        {
            return new FilterChainRunner(filterThread).ExecuteAsync(startedAction, ct);
        }
    }
}
