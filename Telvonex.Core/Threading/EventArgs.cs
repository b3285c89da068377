using System;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// Event data carrying one value.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }
}
