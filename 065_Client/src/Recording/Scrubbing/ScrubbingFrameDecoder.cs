/*
 * Decodes scrubbing frames into bitmaps on the thread pool and owns the Decoder it is given. Each
 * result keeps the camera and sequence ids, so callers can match it to its request even when the
 * image is null. Disposal happens once and disposes the decoder only when called through
 * Dispose(). A static helper turns media-type bytes into an ASCII string.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Telvonex.MediaStreaming;
using Client.Common.FrameDecoding;
using Client.Recording.Scrubbing.Private;
using Convert = Client.Common.FrameDecoding.Convert;
using Decoder = Client.Common.FrameDecoding.Decoder;

namespace Client.Recording.Scrubbing
{
    internal class ScrubbingFrameDecoder : IDisposable
    {
        private static readonly ASCIIEncoding AsciiEncoder = new ASCIIEncoding();
        private bool isDisposed;

        public ScrubbingFrameDecoder(Decoder decoder)
        {
            Decoder = decoder;
        }

        /// <summary>
        /// Reaches Dispose(false), which only sets the flag. The Decoder is disposed only through
        /// Dispose().
        /// </summary>
        ~ScrubbingFrameDecoder()
        {
            Dispose(false);
        }

        public Decoder Decoder { get; set; }

        public Task<ScrubbingBitmap> CreateCameraBitmapAsync(ScrubbingMediaFrame scrubbingMediaFrame)
        {
            // Runs on the thread pool. A ScrubbingBitmap is always returned. Its Bitmap is null
            // after disposal or when TryDecode returns null.
            return Task.Run(() =>
            {
                System.Windows.Media.Imaging.BitmapSource decodedImage = null;
                if (!isDisposed)
                {
                    var decodedBitmap = Decoder.TryDecode(scrubbingMediaFrame.MediaFrames);
                    if (decodedBitmap != null)
                    {
                        decodedImage = Convert.ToImmutableBitmapSource(decodedBitmap);
                    }
                }
                return new ScrubbingBitmap(scrubbingMediaFrame.CameraId, scrubbingMediaFrame.SequenceId, decodedImage);
            });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call returns early, so the decoder is disposed at most once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                Decoder.Dispose();
            }

            isDisposed = true;
        }

        /// <summary>
        /// Parses the media-type array, takes its video media type, and reads that type's bytes as
        /// ASCII, one character per byte. For example, four bytes give a four-character string.
        /// </summary>
        public static string GetMediaTypeByteCode(byte[] mediaTypeData)
        {
            var mediaTypes = TelvonexMediaTypeArray.Parse(mediaTypeData);
            var videoMediaType = mediaTypes.VideoMediaType;

            return new string(AsciiEncoder.GetChars(videoMediaType.ToByteArray()));
        }
    }
}
