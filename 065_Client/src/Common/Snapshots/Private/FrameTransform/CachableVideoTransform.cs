/*
 * Wraps a COM dewarping transform together with the input frame size it was built for and a lens
 * profile vector, so cached transforms can be matched by these values. The lock object is shared
 * with SynchronizedVideoTransform, which holds it while a caller uses the transform.
 */
using System.Runtime.InteropServices;
using System.Windows.Media.Media3D;
using ValleRa;

namespace Client.Common.Snapshots.Private.FrameTransform
{
    public class CachableVideoTransform
    {
        public CachableVideoTransform(IDewarpingTransform dewarpingTransform, int inputWidth, int inputHeight)
        {
            DewarpingTransformLock = new object();
            DewarpingTransform = dewarpingTransform;
            InputWidth = inputWidth;
            InputHeight = inputHeight;
            var lp = dewarpingTransform.LensProfile;
            // Only the first three lens profile values are used, and a shorter profile gives the
            // zero vector.
            LensProfile = lp.Length > 2 ? new Vector3D(lp[0], lp[1], lp[2]) : new Vector3D();
        }

        public IDewarpingTransform DewarpingTransform { get; private set; }

        public object DewarpingTransformLock { get; }

        public int InputWidth { get; private set; }

        public int InputHeight { get; private set; }

        public Vector3D LensProfile { get; private set; }
        
        public void Release()
        {
            lock (DewarpingTransformLock)
            {
                Marshal.FinalReleaseComObject(DewarpingTransform);
            }
        }
    }
}
