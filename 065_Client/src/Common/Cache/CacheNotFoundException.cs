/*
 * Defines a serializable Exception subclass with no state of its own; each constructor passes its
 * message and inner exception straight to Exception.
 */
using System;

namespace Client.Common.Cache
{
    [Serializable]
    public class CacheNotFoundException : Exception
    {
        public CacheNotFoundException()
        {
        }

        public CacheNotFoundException(string message)
            : base(message)
        {
        }

        public CacheNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
