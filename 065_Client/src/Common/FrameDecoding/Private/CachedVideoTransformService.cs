/*
 * Keeps two caches of reusable video transforms, one for dewarping and one for stitching, looked
 * up by input width and height. Callers add transforms, fetch one wrapped in a new
 * SynchronizedVideoTransform, or release and drop them all. Every list access goes through the
 * single syncRoot lock.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Client.Common.Snapshots.Private.FrameTransform;

namespace Client.Common.FrameDecoding.Private
{
    [SingleInstance]
    internal class CachedVideoTransformService : ICachedVideoTransformService
    {
        #region Private fields

        /// <summary>
        /// One lock guards both lists, so adding to one cache waits on a lookup or clear of the
        /// other.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly List<CachableVideoTransform> dewarpingTransformCache = new List<CachableVideoTransform>();
        private readonly List<CachableVideoTransform> stitchingTransformCache = new List<CachableVideoTransform>();

        #endregion

        #region ICachedVideoTransformService Members

        public void AddToDewarpingCache(CachableVideoTransform cachableVideoTransform)
        {
            lock (syncRoot)
            {
                dewarpingTransformCache.Add(cachableVideoTransform);
            }
        }

        public void AddToStitcherCache(CachableVideoTransform cachableVideoTransform)
        {
            lock (syncRoot)
            {
                stitchingTransformCache.Add(cachableVideoTransform);
            }
        }

        /// <summary>
        /// Each list is cleared under its own lock acquisition, so an add can land between clearing
        /// the stitching and the dewarping list.
        /// </summary>
        public void ClearCaches()
        {
            ClearCache(stitchingTransformCache);
            ClearCache(dewarpingTransformCache);
        }

        public SynchronizedVideoTransform GetSynchronizedDewarpingTransform(int desiredInputWidth,
            int desiredInputHeight)
        {
            return GetSynchronizedVideoTransform(dewarpingTransformCache, desiredInputWidth, desiredInputHeight);
        }

        public SynchronizedVideoTransform GetSynchronizedStitchingTransform(int inputWidth, int inputHeight)
        {
            return GetSynchronizedVideoTransform(stitchingTransformCache, inputWidth, inputHeight);
        }

        #endregion

        #region Private methods

        private SynchronizedVideoTransform GetSynchronizedVideoTransform(IList<CachableVideoTransform> videoTransformCache,
            int desiredInputWidth, int desiredInputHeight)
        {
            lock (syncRoot)
            {
                // Duplicate sizes are allowed; with two 640x480 entries, the one added first is
                // always returned.
                CachableVideoTransform cachedVideoTransform = videoTransformCache.Where(
                    transform => transform.InputWidth == desiredInputWidth && transform.InputHeight == desiredInputHeight)
                    .FirstOrDefault();

                // A miss yields null; each hit gets a fresh wrapper around the same shared cached
                // transform.
                return cachedVideoTransform != null ? new SynchronizedVideoTransform(cachedVideoTransform) : null;
            }
        }

        private void ClearCache(IList<CachableVideoTransform> videoTransformCache)
        {
            lock (syncRoot)
            {
                foreach (CachableVideoTransform transform in videoTransformCache)
                {
                    // Taking each transform's own lock makes Release wait for any current holder,
                    // with syncRoot always acquired first.
                    lock (transform.DewarpingTransformLock)
                    {
                        transform.Release();
                    }
                }

                // Entries are removed only after every one has been released.
                videoTransformCache.Clear();
            }
        }

        #endregion
    }
}
