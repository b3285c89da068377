/*
 * Decrypts the payload of each frame except media-types frames with AES through the injected
 * service and key. It writes a rebuilt frame with the same format, frame type, preroll, start time
 * and signature validity to the output. Media-types frames pass through as they are, just as the
 * encryption filter leaves them unencrypted. Cryptographic failures are rethrown as
 * GeneralMediaException with the original as its inner exception. Output may be set only once, and
 * Start and Stop forward to it.
 */
using System.Security.Cryptography;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using CA.Core.Security.Cryptography;

namespace AcsCore.MediaStreaming
{
    public class MediaFrameDecryptionFilter : IWriteFilter<MediaFrame>
    {
        private readonly ILog log = Log.Create();
        private readonly IAesEncryptionService aesEncryptionService;
        private readonly EncryptionKey decryptionKey;

        private IWriteFilter<MediaFrame> output;

        public MediaFrameDecryptionFilter(IAesEncryptionService aesEncryptionService, EncryptionKey decryptionKey)
        {
            log.Debug("Constructing");
            this.aesEncryptionService = aesEncryptionService;
            this.decryptionKey = decryptionKey;
        }

        public IWriteFilter<MediaFrame> Output
        {
            get => output;
            set
            {
                Parameter.RequiresNotNull(value);
                // Rejects null and any second assignment, so the downstream filter is fixed once
                // set.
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
            // Write requires the output to be set before any frame arrives.
            Asserter.Requires(output != null, "Output has not been set.");

            log.Trace(mediaItem);
            try
            {
                // Type descriptions carry no encrypted payload and are forwarded directly.
                if (mediaItem.MajorFormat == MajorFormat.MediaTypes)
                {
                    output.Write(mediaItem);
                    return;
                }

                var encryptedMediaData = mediaItem.GetData();
                // Every payload is decrypted with the single key given at construction.
                var decryptedMediaData = aesEncryptionService.Decrypt(encryptedMediaData, decryptionKey);
                output.Write(
                    new MediaFrame(
                        mediaItem.MajorFormat,
                        mediaItem.FrameType,
                        mediaItem.PreRoll,
                        mediaItem.StartTime,
                        decryptedMediaData,
                        mediaItem.DigitalSignatureValidity));
            }
            catch (CryptographicException cryptographicException)
            {
                throw new GeneralMediaException("Error while decrypting", cryptographicException);
            }
        }

        public FilterInfo GetFilterInfo()
        {
            // Nests the output's info, so Output must be set first.
            return new FilterInfo(
                nameof(MediaFrameDecryptionFilter),
                GetHashCode(),
                Output.GetFilterInfo());
        }
    }
}
