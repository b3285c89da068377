/*
 * Scoped lock guard over a CachableVideoTransform's dewarping transform. Construction enters the
 * shared monitor and Dispose exits it, so each instance must be disposed once, on the thread that
 * created it, as in a using block.
 */
namespace Client.Common.FrameDecoding
{
    using System;
    using System.Threading;

    using ValleRa;

    public sealed class SynchronizedVideoTransform : IDisposable
    {
        private readonly IDewarpingTransform dewarpingTransform;
        private readonly object syncObject;

        public SynchronizedVideoTransform(CachableVideoTransform cachableVideoTransform)
        {
            this.syncObject = cachableVideoTransform.DewarpingTransformLock;
            this.dewarpingTransform = cachableVideoTransform.DewarpingTransform;
            Monitor.Enter(this.syncObject);
        }
        
        public IDewarpingTransform DewarpingTransform => this.dewarpingTransform;

        public void Dispose()
        {
            Monitor.Exit(this.syncObject);
        }
    }
}
