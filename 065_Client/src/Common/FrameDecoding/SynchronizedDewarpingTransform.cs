namespace Client.Common.FrameDecoding {
    using System;
    using System.Threading;
    using ValleRa;

    /// <summary>
    /// Wrapper class for a synchronization of the resources in the <see cref="ValleRa.IDewarpingTransform"/> instance.
    /// </summary>
    /// <remarks>
    /// The class is wrapping the instance in a <c>lock</c> statement where the object to lock is the dewarping transform lock of the CachableVideoTransform.
    /// </remarks>
    /// <example>
    /// <para>Sample 1:</para>
    /// <code>
    /// using (var synchronizedDewarpingTransform = new SynchronizedDewarpingTransform(this)) {
    ///     // Other threads are blocked from accessing any resources before code execution is exiting this using block
    ///     synchronizedDewarpingTransform.DewarpingTransform.EnableDigitalPtz();
    /// }
    /// </code>
    /// </example>
    public sealed class SynchronizedDewarpingTransform : IDisposable {
        /// <summary>
        /// Callers must hold this wrapper, and so the lock, while they use the transform, and must
        /// dispose it on the thread that created it.
        /// </summary>
        private readonly IDewarpingTransform dewarpingTransform;
        private readonly object syncObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizedDewarpingTransform"/> class, and enters the lock.
        /// </summary>
        /// <param name="cachableVideoTransform">The cachable video transform.</param>
        public SynchronizedDewarpingTransform(CachableVideoTransform cachableVideoTransform) {
            syncObject = cachableVideoTransform.DewarpingTransformLock;
            dewarpingTransform = cachableVideoTransform.DewarpingTransform;
            // Monitor is reentrant, so nesting wrappers on one thread does not deadlock. Each one
            // must still be disposed.
            Monitor.Enter(syncObject);
        }

        /// <summary>
        /// Gets the dewarping transform.
        /// </summary>
        /// <value>
        /// The dewarping transform.
        /// </value>
        public IDewarpingTransform DewarpingTransform {
            get { return dewarpingTransform; }
        }

        /// <summary>
        /// Releases the lock
        /// </summary>
        public void Dispose() {
            // Throws SynchronizationLockException if called on a thread other than the one that
            // entered the lock, or if called twice.
            Monitor.Exit(syncObject);
        }
    }
}
