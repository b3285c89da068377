/*
 * Pairs a decoded image with its camera and sequence ids; ScrubbingFrameDecoder leaves Bitmap null
 * when nothing was decoded.
 */
using System.Windows.Media.Imaging;

namespace Client.Recording.Scrubbing.Private
{
    public class ScrubbingBitmap
    {
        public ScrubbingBitmap(int cameraId, int sequenceId, BitmapSource bitmap)
        {
            CameraId = cameraId;
            SequenceId = sequenceId;
            Bitmap = bitmap;
        }

        public int CameraId { get; set; }

        public int SequenceId { get; set; }

        public BitmapSource Bitmap { get; set; }
    }
}
