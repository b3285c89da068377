/*
 * Batches lookups so that FetchAsync calls arriving close together are answered by a single
 * FetchFunc call. A request added to an empty pending list starts FetchAllAsync. Later distinct
 * requests join that list and await the same task until FetchAllAsync snapshots and clears the
 * list. The next request then starts a new batch. The pending list and its lock are the shared
 * state that puts each request into one batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using System.Windows.Threading;

namespace Client.Common
{
    public class AggregatedFetchHelper<T, TR>
        where T : class
        where TR : class
    {
        private readonly TimeSpan delay;
        private readonly IDispatcherService dispatcherService;
        private readonly IList<T> pendingRequests = new List<T>();
        /// <summary>
        /// Task of the batch that is currently collecting requests; it is replaced whenever a
        /// request finds the pending list empty.
        /// </summary>
        private Task<IDictionary<T, TR>> fetchTask;

        public AggregatedFetchHelper(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;
        }

        public AggregatedFetchHelper(TimeSpan delay)
        {
            this.delay = delay;
        }

        public Func<IReadOnlyList<T>, Task<IDictionary<T, TR>>> FetchFunc { get; set; }

        public async Task<TR> FetchAsync(T data)
        {
            Task<IDictionary<T, TR>> innerTask;

            lock (pendingRequests)
            {
                // A value that is already pending is not added twice; its caller awaits the same
                // batch.
                if (!pendingRequests.Contains(data))
                {
                    pendingRequests.Add(data);
                    if (pendingRequests.Count == 1)
                    {
                        fetchTask = Task.Run(FetchAllAsync);
                    }
                }

                innerTask = fetchTask;
            }

            // A key missing from the result, which is every key when the fetch failed, yields null
            // because TR is a reference type.
            return (await innerTask).TryGetValue(data, out var fetchResult)
                ? fetchResult
                : default;
        }

        private async Task<IDictionary<T, TR>> FetchAllAsync()
        {
            // The TimeSpan constructor leaves the dispatcher null, so the batch stays open for the
            // delay. For example, requests A and B arriving within it reach FetchFunc together as
            // [A, B].
            if (dispatcherService != null)
            {
                dispatcherService.DispatchOnUIThread(() => { }, DispatcherPriority.ContextIdle);
            }
            else
            {
                await Task.Delay(delay);
            }

            try
            {
                IReadOnlyList<T> requests;

                lock (pendingRequests)
                {
                    requests = pendingRequests.ToList();
                    pendingRequests.Clear();
                }

                return await FetchFunc(requests);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                return new Dictionary<T, TR>();
            }
        }
    }
}
