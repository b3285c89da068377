/*
 * Keeps a stream count for each registered view page view model and reports their total. Register
 * adds a page with a count of zero and raises no event. UpdateStreamCount sets a page's count and
 * Unregister drops the page, and both then raise StreamCountChanged with the new sum. The
 * dictionary is guarded by syncRoot, the event delegate is swapped without a lock, and handlers
 * run on the calling thread after the lock is released.
 */
namespace Client.LiveView.Views.Private.UI
{
    #region Using Directives (7)

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Telvonex.Core.DependencyInjection;
    using CA.Core.Threading;
    using Telvonex.Core.Threading;
    using Client.LiveView.Views.UI;

    #endregion

    [SingleInstance]
    public class MonitorStreamCounterService : IMonitorStreamCounterService
    {
        #region Fields (3)

        /// <summary>
        /// Maps each page to its last reported count. StreamCount is the sum of all values, so a
        /// removed page no longer adds to it.
        /// </summary>
        private readonly Dictionary<IViewPageViewModel, int> streamCounterDictionary = new Dictionary<IViewPageViewModel, int>();
        private readonly object syncRoot = new object();

        /// <summary>
        /// Backing delegate for StreamCountChanged. The accessors below replace it as a whole and
        /// never change it in place.
        /// </summary>
        private EventHandler<EventArgs<int>> streamCountChanged;

        #endregion

        #region Events (1)

        public event EventHandler<EventArgs<int>> StreamCountChanged
        {
            add
            {
                EventHandler<EventArgs<int>> previous;
                EventHandler<EventArgs<int>> current = streamCountChanged;
                // Compare-and-swap loop: the combined delegate is stored only if the field still
                // holds the value that was read. If another thread changed the field in between,
                // CompareExchange returns that newer value and the combine is retried on it.
                do
                {
                    previous = current;
                    EventHandler<EventArgs<int>> newValue = (EventHandler<EventArgs<int>>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref streamCountChanged, newValue, previous);
                }
                while (ReferenceEquals(current, previous) == false);
            }

            remove
            {
                EventHandler<EventArgs<int>> previous;
                EventHandler<EventArgs<int>> current = streamCountChanged;
                // Same retry loop as the add accessor, but with Delegate.Remove.
                do
                {
                    previous = current;
                    EventHandler<EventArgs<int>> newValue = (EventHandler<EventArgs<int>>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref streamCountChanged, newValue, previous);
                }
                while (ReferenceEquals(current, previous) == false);
            }
        }

        #endregion

        #region Properties (1)

        /// <summary>
        /// The values are summed while holding syncRoot, so a read does not overlap a write from
        /// another thread.
        /// </summary>
        public int StreamCount
        {
            get
            {
                lock (syncRoot)
                {
                    return streamCounterDictionary.Values.Sum();
                }
            }
        }

        #endregion

        #region Methods (5)

        public void Register(IViewPageViewModel viewPageViewModel)
        {
            lock (syncRoot)
            {
                // A page that is already registered keeps its current count instead of being reset
                // to zero.
                if (!streamCounterDictionary.ContainsKey(viewPageViewModel))
                {
                    streamCounterDictionary.Add(viewPageViewModel, 0);
                }
            }
        }

        public void Unregister(IViewPageViewModel viewPageViewModel)
        {
            lock (syncRoot)
            {
                streamCounterDictionary.Remove(viewPageViewModel);
            }

            // Raised even when the page was not registered, in which case the sum is unchanged.
            RaiseEvent();
        }

        public void UpdateStreamCount(IViewPageViewModel viewPageViewModel, int streamCount)
        {
            lock (syncRoot)
            {
                // The indexer adds the page if it was never registered, so Register is not
                // required before this call. Example: with counts {A: 2, B: 3},
                // UpdateStreamCount(A, 4) sets A to 4 and the event carries 7.
                streamCounterDictionary[viewPageViewModel] = streamCount;
            }

            // Raised after the lock is released, so other threads are not held on syncRoot while
            // handlers run.
            RaiseEvent();
        }

        private void RaiseEvent()
        {
            // StreamCount takes the lock again to compute the sum, so the value sent can already
            // include updates made by other threads after this call's update.
            this.RaiseEvent(streamCountChanged, new EventArgs<int>(StreamCount));
        }

        /// <summary>
        /// The delegate arrives as a parameter, so the null check and the call use the same
        /// reference even if the accessors swap the field in between.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion
    }
}
