/*
 * Encrypts the payload of each frame except media-types frames with AES through the injected
 * service and key. It writes a rebuilt frame with the same format, frame type, preroll and start
 * time to the output. With a null key every frame passes through unchanged, and media-types frames
 * are never encrypted. Output may be set only once, and Start and Stop forward to it.
 */
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using CA.Core.Security.Cryptography;

namespace AcsCore.MediaStreaming
{
    public class MediaFrameEncryptionFilter : IWriteFilter<MediaFrame>
    {
        private readonly ILog log = Log.Create();
        private readonly IAesEncryptionService aesEncryptionService;
        private readonly EncryptionKey encryptionKey;

        private IWriteFilter<MediaFrame> output;

        public MediaFrameEncryptionFilter(IAesEncryptionService aesEncryptionService, EncryptionKey encryptionKey)
        {
            log.Debug("Constructing");
            this.aesEncryptionService = aesEncryptionService;
            this.encryptionKey = encryptionKey;
        }

        public IWriteFilter<MediaFrame> Output
        {
            get => output;
            set
            {
                Parameter.RequiresNotNull(value);
                // Rejects null and any second assignment.
                Asserter.Requires(output == null, "Output filter already set.");

                output = value;
            }
        }

        public void Start()
        {
            log.Debug("Start");
            output.Start();
        }

        public void Stop()
        {
            log.Debug("Stop");
            output.Stop();
        }

        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem);
            Asserter.Requires(output != null, "Output has not been set.");

            log.Trace(mediaItem);

            // A null key turns the filter into a pass-through for all frames.
            if (encryptionKey == null)
            {
                output.Write(mediaItem);
                return;
            }

            // Type descriptions stay readable so downstream filters can parse them before
            // decryption.
            if (mediaItem.MajorFormat == MajorFormat.MediaTypes)
            {
                output.Write(mediaItem);
                return;
            }

            byte[] encryptedMediaData = null;
            // The payload is exposed through a callback with a buffer, offset and length. The
            // buffer is used directly when it is already a byte array, otherwise it is copied. The
            // encrypted bytes are captured into encryptedMediaData for the frame built below.
            mediaItem.Data.ToByteArraySpan().WriteTo(
                new WriteByteArraySegment((data, index, length) =>
                    {
                        encryptedMediaData = aesEncryptionService.Encrypt(
                            data as byte[] ?? data.ToArray(),
                            (int)index,
                            (int)length,
                            encryptionKey);
                    }));

            // The new frame carries the encrypted bytes; format, frame type, preroll and start
            // time are copied.
            output.Write(
                new MediaFrame(
                    mediaItem.MajorFormat,
                    mediaItem.FrameType,
                    mediaItem.PreRoll,
                    mediaItem.StartTime,
                    encryptedMediaData));
        }

        public FilterInfo GetFilterInfo()
        {
            // Nests the output's info, so Output must be set first.
            return new FilterInfo(
                nameof(MediaFrameEncryptionFilter),
                GetHashCode(),
                Output.GetFilterInfo());
        }
    }
}
