using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace CA.Core.Threading
{
    /// <summary>
    /// Turns one call of an event-based async API (XxxAsync + XxxCompleted) into a Task. The
    /// instance itself is passed as the call's user token, so a completion raised for another call
    /// is ignored.
    /// </summary>
    public class EventBasedAsyncTask<T>
    {
        private readonly TaskCompletionSource<T> completion;

        public EventBasedAsyncTask(object state)
        {
            completion = new TaskCompletionSource<T>(state);
        }

        public Task<T> Task => completion.Task;

        public void CompletedEventHandler(AsyncCompletedEventArgs e, Func<T> getResult, Action cleanup)
        {
            if (!ReferenceEquals(e.UserState, this))
            {
                return;
            }

            cleanup?.Invoke();
            if (e.Cancelled)
            {
                completion.TrySetCanceled();
            }
            else if (e.Error != null)
            {
                completion.TrySetException(e.Error);
            }
            else
            {
                try
                {
                    completion.TrySetResult(getResult());
                }
                catch (Exception exception)
                {
                    completion.TrySetException(exception);
                }
            }
        }
    }
}
