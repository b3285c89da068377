/*
 * Contract for a cache of dewarping and stitching transforms. Callers add built transforms, look
 * them up by input size (plus lens profile for dewarping) as locked handles, and clear them all.
 */
using System.Windows.Media.Media3D;

namespace Client.Common.Snapshots.Private.FrameTransform
{
    interface ICachedVideoTransformService
    {
        void AddToDewarpingCache(CachableVideoTransform videoTransformIdentifier);
        void AddToStitcherCache(CachableVideoTransform videoTransformIdentifier);
        void ClearCaches();
        SynchronizedVideoTransform GetSynchronizedDewarpingTransform(int inputWidth, int inputHeight, Vector3D lensProfile);
        SynchronizedVideoTransform GetSynchronizedStitchingTransform(int inputWidth, int inputHeight);
    }
}
