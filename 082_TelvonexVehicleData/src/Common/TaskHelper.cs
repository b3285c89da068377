/*
 * Runs an async function over every input with at most 20 calls in flight, then returns all
 * results in input order.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vehicle.Data.Common;

internal static class TaskHelper
{
    private const int MaxThreads = 20;
    internal static async Task<IEnumerable<TResult>> RunTasksWithThrottlingAsync<TResult,TInput>(
        Func<TInput, Task<TResult>> function, 
        IImmutableList<TInput> devices,
        CancellationToken ct)
    {
        using var semaphore = new SemaphoreSlim(MaxThreads);
        var toDoTasks = devices.Select(async device =>
        {
            // Select is lazy, so tasks start when Task.WhenAll enumerates them; a cancelled wait
            // throws before the try, so no slot is released.
            await semaphore.WaitAsync(ct);
            try
            {
                return await function(device).ConfigureAwait(false);
            }
            finally
            {
                semaphore.Release();
            }
        });
        
        return await Task.WhenAll(toDoTasks);
    }
}
