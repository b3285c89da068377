namespace Telvonex.MediaEngine.Streaming.Private
{
    using System;
    using System.Threading;

    internal partial class WorkItem
    {
        /// <summary>
        /// Only an awaitable item gets a wait handle; the context is the one to call back on.
        /// </summary>
        public WorkItem(Func<object> work, AsyncCallback callback, SynchronizationContext callingContext, bool isAwaitable, string description)
        {
            this.Work = work;
            this.Callback = callback;
            this.CallingContext = callingContext;
            this.Description = description;
            this.syncRoot = new object();
            this.waitHandle = isAwaitable ? new ManualResetEvent(false) : null;
        }
    }
}
