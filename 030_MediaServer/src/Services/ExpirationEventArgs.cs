/*
 * Carries the value removed from an ExpiringItemStash when its time to live ran out.
 */
using System;

namespace MediaServer.Services
{
    public class ExpirationEventArgs<T> : EventArgs
    {
        public ExpirationEventArgs(T expiredItem)
        {
            ExpiredItem = expiredItem;
        }

        public T ExpiredItem { get; private set; }
    }
}
