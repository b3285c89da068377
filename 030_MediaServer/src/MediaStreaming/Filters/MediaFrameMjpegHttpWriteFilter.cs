using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Telvonex.Core.Logging;
using MediaServer.Http;
using Telvonex.MediaStreaming;

namespace MediaServer.MediaStreaming.Filters
{
    /// <summary>
    /// Provides the capability to write a MediaFrame in Mjpeg form on HTTP.
    /// </summary>
    public class MediaFrameMjpegHttpWriteFilter : IWriteFilter<MediaFrame>
    {
        private readonly IByteWriteFilter output;
        private static readonly Random Random = new Random();
        private readonly string uniqueBoundary;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaFrameMjpegHttpWriteFilter"/> class.
        /// </summary>
        /// <param name="output">The output to use.</param>
        public MediaFrameMjpegHttpWriteFilter(HttpOutboundResponse output)
        {
            // With 20 digits this is 10 random bytes as uppercase hex, e.g. bytes 0x0A,0xFF give
            // "0AFF".
            this.uniqueBoundary = GetRandomBoundary(20);
            // The header is added here, so the filter must be created before the response headers
            // are sent.
            output.Headers.Add("Content-Type", "multipart/x-mixed-replace; boundary=" + this.uniqueBoundary);
            this.output = output;
        }
        
        /// <summary>
        /// Starts the IMediaFrameWriteFilter.
        /// </summary>
        public void Start()
        {
            Log.Debug("Start");
        }

        /// <summary>
        /// Stops the IMediaFrameWriteFilter.
        /// </summary>
        public void Stop()
        {
            Log.Debug("Stop");
        }

        /// <summary>
        /// Writes the specified media item.
        /// </summary>
        /// <param name="mediaItem">The MediaFrame</param>
        /// <exception cref="ArgumentNullException">mediaItem is null</exception>
        /// <exception cref="MediaException">thrown in case we are unable to write media frame</exception>
        public void Write(MediaFrame mediaItem)
        {  
            if (mediaItem == null)
            {
                throw new ArgumentNullException("mediaItem");
            }

            try
            {
                // Audio and other formats are dropped silently, since the MJPEG stream carries
                // only JPEG images.
                if (mediaItem.MajorFormat != MajorFormat.Video)
                {
                    return;
                }

                byte[] mediaData = mediaItem.GetData();
                // Each part is the boundary line, the JPEG content type and its byte length, then
                // a blank line before the image data.
                var header = string.Format(CultureInfo.InvariantCulture, "--{0}\r\nContent-Type: image/jpeg\r\nContent-length: {1}\r\n\r\n", this.uniqueBoundary, mediaData.Length);
                this.Write(header);
                int output = this.output.Write(mediaData);
                
                // A zero byte count from the write is treated as a failed write of the frame.
                if (output == 0)
                {
                    throw new MediaException();
                }

                this.Write("\r\n\r\n");
            }
            catch (IOException e)
            {
                Log.Debug("{0} (Server's buffer is full with {1} media frames from camera.)", e.Message, mediaItem.MajorFormat);
                throw new MediaException("Could not write media frame.", e);
            }
            catch (ObjectDisposedException)
            {
                // Writes after the output is closed are dropped instead of failing the filter
                // thread.
                Log.Warn("Ignoring media frame because this instance has been stopped once.");
                return;
            }
            
            Log.Debug(() => string.Format(CultureInfo.InvariantCulture, "after write to output {0}", mediaItem));
        }

        /// <summary>
        /// Returns filter info.
        /// </summary>
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("MediaFrameMjpegHttpWriteFilter", this.GetHashCode());
        }

        /// <summary>
        /// Writes the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        private void Write(string text)
        {
            byte[] headerData = System.Text.Encoding.ASCII.GetBytes(text);
            this.output.Write(headerData);
        }

        /// <summary>
        /// Gets a random boundary string with specified number of digits.
        /// </summary>
        /// <param name="digits">Number of digits in result boundary string.</param>
        /// <returns>
        /// Random boundary string.
        /// </returns>
        private static string GetRandomBoundary(int digits)
        {
            var randomBytes = new byte[digits / 2];
            Random.NextBytes(randomBytes);

            var stringBuilder = string.Concat(randomBytes.Select(x => x.ToString("X2", CultureInfo.InvariantCulture)).ToArray());

            if (digits % 2 == 0)
            {
                return stringBuilder;
            }

            // For an odd digit count one extra hex digit is appended, e.g. 5 digits gives 2 bytes
            // plus one digit.
            return stringBuilder + Random.Next(16).ToString("X", CultureInfo.InvariantCulture);
        }
    }
}
