namespace Client.Common.Snapshots
{
    using System.Windows.Media.Imaging;

    /// <summary>
    /// A decoded recording snapshot of one camera; Bitmap is null when nothing could be decoded.
    /// </summary>
    public class SnapshotBitmap
    {
        public SnapshotBitmap(int cameraId, BitmapSource bitmap)
        {
            this.CameraId = cameraId;
            this.Bitmap = bitmap;
        }

        public int CameraId { get; }

        public BitmapSource Bitmap { get; }
    }
}
