/*
 * Holds a CachableVideoTransform's shared lock from construction until Dispose, giving one caller
 * at a time its transform.
 */
using System;
using System.Threading;
using ValleRa;

namespace Client.Common.Snapshots.Private.FrameTransform
{
    sealed class SynchronizedVideoTransform : IDisposable
    {
        private readonly IDewarpingTransform dewarpingTransform;
        private readonly object syncObject;

        public SynchronizedVideoTransform(CachableVideoTransform cachableVideoTransform)
        {
            syncObject = cachableVideoTransform.DewarpingTransformLock;
            dewarpingTransform = cachableVideoTransform.DewarpingTransform;

            Monitor.Enter(syncObject);
        }

        public IDewarpingTransform DewarpingTransform => dewarpingTransform;

        public void Dispose()
        {
            // Monitor.Exit throws if called on a thread other than the one that entered, so
            // dispose on the constructing thread.
            Monitor.Exit(syncObject);
        }
    }
}
