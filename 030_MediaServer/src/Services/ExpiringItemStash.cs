/*
 * Holds key–value pairs that disappear a fixed time after they are added. Add stores the pair and
 * queues the key with its expiry time, and one non-repeating timer is armed for the head of the
 * queue. When it fires, the handler removes every due key still present, raises ItemExpired with
 * its value, and rearms the timer for the new head. Every item gets the same time to live, so the
 * queue stays in expiry order. TryPopValue takes an item out early, and its queued key is later
 * dropped silently. All state is guarded by one lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace MediaServer.Services
{
    public class ExpiringItemStash<TKey, TValue> : IDisposable
    {
        private readonly TimeSpan timeToLive;

        private bool isDisposed;
        private readonly object syncRoot = new object();
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
        private readonly Queue<StashItem> expirationQueue = new Queue<StashItem>();

        private readonly Timer timer = new Timer();

        public ExpiringItemStash(TimeSpan timeToLive)
        {
            timer.Elapsed += CleanUpEventHandler;
            this.timeToLive = timeToLive;
        }

        public event EventHandler<ExpirationEventArgs<TValue>> ItemExpired;

        public TimeSpan TimeToLive
        {
            get { return timeToLive; }
        }

        public void Add(TKey key, TValue value)
        {
            CheckIsDisposed();
            lock (syncRoot)
            {
                // Dictionary.Add throws on a duplicate key before anything is queued, so the stash
                // is left unchanged.
                items.Add(key, value);
                var expirationItem = new StashItem(key, timeToLive);
                expirationQueue.Enqueue(expirationItem);

                // The timer is armed only when the queue was empty before this add; otherwise it
                // is already pending for an earlier head, and the handler rearms it.
                if (expirationQueue.Count == 1)
                {
                    timer.AutoReset = false;
                    timer.Interval = expirationItem.TimeLeftToLive.TotalMilliseconds;
                    timer.Start();
                }
            }
        }

        public bool TryPopValue(TKey key, out TValue value)
        {
            CheckIsDisposed();
            lock (syncRoot)
            {
                // value is the type's default when the key is absent; the return value tells
                // whether anything was removed.
                items.TryGetValue(key, out value);
                return items.Remove(key);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the timer is released; the flag is set in every case, so later Add or TryPopValue
        /// calls throw ObjectDisposedException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timer.Dispose();
                }
            }

            isDisposed = true;
        }

        private void CleanUpEventHandler(object sender, ElapsedEventArgs e)
        {
            lock (syncRoot)
            {
                // Stopping at the first entry that has not expired is enough, because entries
                // behind it expire no sooner.
                while (expirationQueue.Count > 0 && expirationQueue.Peek().Expired)
                {
                    TKey expiredKey = expirationQueue.Dequeue().Key;
                    
                    // Keys popped early are still in the queue; this check skips them without
                    // raising the event.
                    if (items.ContainsKey(expiredKey))
                    {
                        var retrievedItem = items[expiredKey];
                        items.Remove(expiredKey);
                        if (ItemExpired != null)
                        {
                            // Handlers run on the timer's thread while the stash lock is held.
                            ItemExpired(this, new ExpirationEventArgs<TValue>(retrievedItem));
                        }
                    }
                }

                if (expirationQueue.Count > 0)
                {
                    // Rearms the timer for the time the new head still has left.
                    timer.Interval = expirationQueue.Peek().TimeLeftToLive.TotalMilliseconds;
                    timer.Start();
                }
            }
        }

        private void CheckIsDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Helper private class
        /// </summary>
        private class StashItem
        {
            /// <summary>
            /// The expiry instant is fixed in UTC at creation, and both TimeLeftToLive and Expired
            /// are measured against it.
            /// </summary>
            private readonly TKey key;
            private readonly DateTime expireDateTime;

            public StashItem(TKey key, TimeSpan timeToLive)
            {
                this.key = key;
                expireDateTime = DateTime.UtcNow + timeToLive;
            }

            public TimeSpan TimeLeftToLive
            {
                get { return expireDateTime - DateTime.UtcNow; }
            }

            public bool Expired
            {
                get { return expireDateTime <= DateTime.UtcNow; }
            }

            public TKey Key
            {
                get { return key; }
            }
        }
    }
}
