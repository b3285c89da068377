/*
 * Bundles a COM dewarping transform with its input frame size and a lock object.
 * SynchronizedVideoTransform takes that lock while the transform is in use, and Release takes the
 * same lock before freeing the transform.
 */
namespace Client.Common.FrameDecoding
{
    using System.Runtime.InteropServices;

    using ValleRa;

    public class CachableVideoTransform
    {
        public object DewarpingTransformLock { get; } = new object();

        public CachableVideoTransform(
             IDewarpingTransform dewarpingTransform,
             int inputWidth, 
             int inputHeight)
        {
            DewarpingTransform = dewarpingTransform;
            InputWidth = inputWidth;
            InputHeight = inputHeight;
        }

        public IDewarpingTransform DewarpingTransform { get; private set; }

        public int InputWidth { get; private set; }

        public int InputHeight { get; private set; }


        public void Release()
        {
            // Locks on DewarpingTransformLock, so this waits for any SynchronizedVideoTransform
            // holder to finish.
            lock (DewarpingTransformLock)
            {
                // Frees the COM object completely whatever its reference count is, so
                // DewarpingTransform must not be used after Release returns.
                Marshal.FinalReleaseComObject(DewarpingTransform);
            }
        }
    }
}
