/*
 * Runs asynchronous work through a throttle, with a priority that defaults to high; callers pass a
 * factory, so the work starts only when the throttler invokes it.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace Telvonex.Net
{
    public interface IHttpThrottler : IDisposable
    {
        Task<TResult> ThrottleAsync<TResult>(Func<Task<TResult>> taskFunction, TaskPriority priority = TaskPriority.High);

        Task ThrottleAsync(Func<Task> taskFunction, TaskPriority priority = TaskPriority.High);
    }
}
