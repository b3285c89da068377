namespace Client.Common.Snapshots.Private
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;

    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    using Client.Common.FrameDecoding;

    /// <summary>
    /// Decodes recording snapshots with WPF's own decoder. The native frame decoder (Telvonex.FrameDecoding) is not
    /// built, so only JPEG frames (JPEG, JPEG snapshot, Motion JPEG) decode; for any other encoding it logs that the
    /// format can't be decoded and returns a bitmap with no image, as a failed decode does. No transform is applied.
    /// </summary>
    internal class SnapshotDecodingService : ISnapshotDecodingService
    {
        private static readonly ITelvonexMediaTypeService MediaTypeService = new TelvonexMediaTypeService();

        public Task<SnapshotBitmap> DecodeFrameAsync(SnapshotMediaFrame snapshotMediaFrame)
        {
            return Task.Run(() => this.DecodeFrame(snapshotMediaFrame, null));
        }

        public SnapshotBitmap DecodeFrame(SnapshotMediaFrame snapshotMediaFrame, FrameTransformConfiguration frameTransformConfiguration)
        {
            var cameraId = snapshotMediaFrame.CameraId.DatabaseId;
            var frame = snapshotMediaFrame.MediaFrames?.LastOrDefault(f => f.Data != null && f.Data.Length > 0);
            if (frame == null || snapshotMediaFrame.MediaTypeData == null)
            {
                return new SnapshotBitmap(cameraId, null);
            }

            try
            {
                var encoding = MediaTypeService.TryGetVideoType(MediaTypeService.GetMediaTypes(snapshotMediaFrame.MediaTypeData))?.VideoEncoding ?? VideoEncoding.None;
                if (encoding != VideoEncoding.Jpeg && encoding != VideoEncoding.JpegSnapshot && encoding != VideoEncoding.MotionJpeg)
                {
                    Log.Info("Snapshot of camera {0} not decoded: no decoder for {1} frames", cameraId, encoding);
                    return new SnapshotBitmap(cameraId, null);
                }

                using (var stream = new MemoryStream(frame.Data))
                {
                    BitmapSource bitmap = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
                    bitmap.Freeze();
                    return new SnapshotBitmap(cameraId, bitmap);
                }
            }
            catch (Exception e) when (e is MediaException || e is NotSupportedException || e is FileFormatException)
            {
                // A failed decode gives a bitmap with no image instead of throwing, as the native decoder's did.
                Log.Info("Snapshot of camera {0} not decoded: {1}", cameraId, e.Message);
                return new SnapshotBitmap(cameraId, null);
            }
        }

        public void Dispose()
        {
        }
    }
}
