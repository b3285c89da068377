using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Exceptions;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Common
{
    /// <summary>
    /// Helper class for sending batched requests.
    /// </summary>
    public class BatchHelper<T> where T : class
    {
        /// <summary>
        /// Used as the lock object for every access, so it must never be replaced.
        /// </summary>
        private readonly IList<T> pendingRequests = new List<T>();

        /// <summary>
        /// A <see cref="TimeSpan"/> that will be awaited before the request is executed by the <see cref="BatchFunc"/>. Default value is 300 milliseconds.
        /// </summary>
        public TimeSpan Delay { get; set; } = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Batched sending function that the <see cref="BatchHelper{T}"/> will use to send the batched requests.
        /// </summary>
        public Func<IReadOnlyList<T>, Task> BatchFunc { get; set; }

        /// <summary>
        /// Adds a request to the batch to be sent.
        /// </summary>
        /// <param name="data">The request data</param>
        public void AddRequest(T data)
        {
            lock (pendingRequests)
            {
                // Duplicates, by the element type's equality, are ignored while a request is still
                // pending.
                if (pendingRequests.Contains(data))
                {
                    return;
                }

                pendingRequests.Add(data);

                // Only the first pending request starts a delayed send; later ones join it. With
                // the 300 ms default, requests added within 300 ms of the first go out as one
                // batch.
                if (pendingRequests.Count == 1)
                {
                    Task.Run(ExecuteBatchAsync).CrashOnFaulted();
                }
            }
        }

        /// <summary>
        /// Removes a request from the batch.
        /// </summary>
        /// <param name="data">The request data</param>
        /// <returns>returns true if the request data was removed or false if it had not been added, or if the request data has already been sent.</returns>
        public bool RemoveRequest(T data)
        {
            lock (pendingRequests)
            {
                return pendingRequests.Remove(data);
            }
        }

        /// <summary>
        /// Cancels the next batched request send.
        /// </summary>
        public void Cancel()
        {
            lock (pendingRequests)
            {
                pendingRequests.Clear();
            }
        }

        /// <summary>
        /// Batches all remaining request in the batch immediately, externally initiated batch send.
        /// </summary>
        public async Task BatchAllRemainingAsync()
        {
            try
            {
                IReadOnlyList<T> list;
                lock (pendingRequests)
                {
                    // The list is copied and cleared under the lock so BatchFunc runs without
                    // holding it, and requests added meanwhile start a new batch.
                    list = pendingRequests.ToList();
                    pendingRequests.Clear();
                }

                // Nothing is sent when the batch is empty, for example after Cancel or after every
                // request was removed.
                if (list.Any())
                {
                    // Non-fatal exceptions from BatchFunc, including a null BatchFunc, are only
                    // logged; the batch's requests are already cleared and are not retried.
                    await BatchFunc.Invoke(list);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }
        }

        private async Task ExecuteBatchAsync()
        {
            // Waits out Delay before sending; setting Delay later affects only batches started
            // afterwards.
            await Task.Delay(Delay);
            await BatchAllRemainingAsync();
        }
    }
}
