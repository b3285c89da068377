/*
 * Keeps two lists of built transforms, one for dewarping and one for stitching, guarded by one
 * lock. A lookup returns the first entry matching the input size, and for dewarping also the lens
 * profile. The entry comes wrapped in a SynchronizedVideoTransform that holds that entry's own
 * lock until disposed, and the lookup returns null when nothing matches. Clearing releases each
 * entry's COM object under that same entry lock, so it waits for outstanding handles to be
 * disposed before freeing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.Snapshots.Private.FrameTransform.Private
{
    [SingleInstance]
    class CachedVideoTransformService : ICachedVideoTransformService
    {
        private readonly object syncRoot = new object();

        private readonly List<CachableVideoTransform> dewarpingTransformCache = new List<CachableVideoTransform>();
        private readonly List<CachableVideoTransform> stitchingTransformCache = new List<CachableVideoTransform>();

        /// <summary>
        /// Adds without checking for an equal entry. Lookups take the first match in insertion
        /// order, so a later duplicate is never returned.
        /// </summary>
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
        
        public void ClearCaches()
        {
            ClearCache(stitchingTransformCache);
            ClearCache(dewarpingTransformCache);
        }

        public SynchronizedVideoTransform GetSynchronizedDewarpingTransform(int desiredInputWidth, int desiredInputHeight, Vector3D lensProfile)
        {
            return GetSynchronizedVideoTransform(dewarpingTransformCache, transform => transform.InputHeight == desiredInputHeight
                                                                                       && transform.InputWidth == desiredInputWidth
                                                                                       && CheckVectorEquality(transform.LensProfile, lensProfile));
        }

        public SynchronizedVideoTransform GetSynchronizedStitchingTransform(int inputWidth, int inputHeight)
        {
            return GetSynchronizedVideoTransform(stitchingTransformCache, transform => transform.InputHeight == inputHeight && transform.InputWidth == inputWidth);
        }

        /// <summary>
        /// Compares lens profiles within 1e-6 per telvonex, so tiny float differences still hit the
        /// cache.
        /// </summary>
        private static bool CheckVectorEquality(Vector3D a, Vector3D b)
        {
            return Math.Abs(a.X - b.X) < 1e-6 && Math.Abs(a.Y - b.Y) < 1e-6 && Math.Abs(a.Z - b.Z) < 1e-6;
        }

        private SynchronizedVideoTransform GetSynchronizedVideoTransform(IList<CachableVideoTransform> videoTransformCache, Func<CachableVideoTransform, bool> predicate)
        {
            lock (syncRoot)
            {
                var result = videoTransformCache.Where(transform => predicate(transform)).FirstOrDefault();

                // This runs under syncRoot, and the SynchronizedVideoTransform constructor blocks
                // on the entry lock. So while one caller holds a transform, any other lookup or
                // add in this service for that matching entry waits here, and adds and other
                // lookups wait behind it for syncRoot.
                return result != null ? new SynchronizedVideoTransform(result) : null;
            }
        }

        private void ClearCache(IList<CachableVideoTransform> videoTransformCache)
        {
            lock (syncRoot)
            {
                foreach (var videoTransform in videoTransformCache)
                {
                    // Locks are taken in the same order as in lookups, syncRoot first and then the
                    // entry lock. Release locks the entry again, which Monitor allows on the same
                    // thread.
                    lock (videoTransform.DewarpingTransformLock)
                    {
                        videoTransform.Release();
                    }
                }

                videoTransformCache.Clear();
            }
        }
    }
}
