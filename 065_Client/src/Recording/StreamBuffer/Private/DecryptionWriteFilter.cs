/*
 * A write filter wrapper that decrypts video frames with an AES key before passing them on. Audio
 * frames go through unchanged, and Start and Stop are simply forwarded.
 */
using System.IO;
using System.Security.Cryptography;
using Telvonex.MediaStreaming;
using CA.Core.Security.Cryptography;

namespace Client.Recording.StreamBuffer.Private
{
    internal class DecryptionWriteFilter : IMediaFrameWriteFilter
    {
        private readonly IMediaFrameWriteFilter wrappedFilter;
        private readonly EncryptionKey decryptionKey;

        private readonly IAesEncryptionService aesEncryptionService;

        public DecryptionWriteFilter(IAesEncryptionService aesEncryptionService, IMediaFrameWriteFilter wrappedFilter,
            EncryptionKey decryptionKey)
        {
            this.aesEncryptionService = aesEncryptionService;
            this.wrappedFilter = wrappedFilter;
            this.decryptionKey = decryptionKey;
        }

        public void Start()
        {
            wrappedFilter.Start();
        }

        public void Stop()
        {
            wrappedFilter.Stop();
        }

        public void Write(MediaFrame frame)
        {
            try
            {
                // Audio is forwarded as-is, with no decryption attempted.
                if (frame.MajorFormat == MajorFormat.Audio)
                {
                    wrappedFilter.Write(frame);
                    return;
                }

                var data = frame.GetData();
                var decryptedData = aesEncryptionService.Decrypt(data, decryptionKey);
                // The new frame copies every field of the original, including signature validity,
                // and swaps in only the decrypted data.
                var clearFrame = new MediaFrame(frame.MajorFormat, frame.IsSyncPoint, frame.PreRoll, frame.StartTime, decryptedData, frame.DigitalSignatureValidity);
                wrappedFilter.Write(clearFrame);
            }
            catch (CryptographicException e)
            {
                // Only CryptographicException is wrapped as an IOException. Other exceptions,
                // including any from wrappedFilter.Write, propagate unchanged.
                throw new IOException("Error while decrypting", e);
            }
        }
    }
}
