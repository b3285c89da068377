namespace Client.Common.MediaStreaming
{
    using System.Security.Cryptography;
    using Telvonex.MediaStreaming;
    using CA.Core.Security.Cryptography;

    /// <summary>
    ///     Filter for decrypting frames.
    /// </summary>
    /// <remarks>
    ///     Client-thread safe.
    /// </remarks>
    internal class DecryptionFilter : IMediaFrameWriteFilter
    {
        private readonly IAesEncryptionService aesEncryptionService;

        private readonly IMediaFrameWriteFilter wrappedFilter;

        private readonly EncryptionKey decryptionKey;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DecryptionFilter" /> class.
        /// </summary>
        /// <param name="aesEncryptionService">The AES encryption service.</param>
        /// <param name="wrappedFilter">The wrapped filter.</param>
        /// <param name="decryptionKey">The decryption key.</param>
        public DecryptionFilter(IAesEncryptionService aesEncryptionService, IMediaFrameWriteFilter wrappedFilter, EncryptionKey decryptionKey)
        {
            this.aesEncryptionService = aesEncryptionService;
            this.wrappedFilter = wrappedFilter;
            this.decryptionKey = decryptionKey;
        }

        /// <summary>
        ///     Starts this filter.
        /// </summary>
        public void Start()
        {
            this.wrappedFilter.Start();
        }

        /// <summary>
        ///     Stops this filter.
        /// </summary>
        public void Stop()
        {
            this.wrappedFilter.Stop();
        }

        /// <summary>
        ///     Writes the specified frame.
        /// </summary>
        /// <param name="frame">The frame.</param>
        /// <remarks>
        ///     Any use of this method must first call <see cref="IBaseFilter.Start"/> and last call <see cref="IWriteFilter.Stop"/>.
        /// </remarks>
        /// <exception cref="MediaException"> An error occurred when attempting to decrypt the frame.</exception>
        public void Write(MediaFrame frame)
        {
            try
            {
                // Media type frames are passed on unchanged without decryption (the server's
                // encryption filter leaves them unencrypted).
                if (frame.MajorFormat == MajorFormat.MediaTypes)
                {
                    this.wrappedFilter.Write(frame);
                    return;
                }

                // Every other frame is decrypted as a whole with the same key.
                var encryptedData = frame.GetData();
                var decryptedData = this.aesEncryptionService.Decrypt(encryptedData, this.decryptionKey);
                // All metadata is copied from the source frame; only the payload is replaced by
                // the decrypted bytes.
                var decryptedFrame = new MediaFrame(frame.MajorFormat, frame.IsSyncPoint, frame.PreRoll, frame.StartTime, decryptedData, frame.DigitalSignatureValidity);
                // Inside the try, so a cryptographic error raised by the wrapped filter is also
                // reported as a decryption error.
                this.wrappedFilter.Write(decryptedFrame);
            }
            catch (CryptographicException exception)
            {
                // Wrapped as a media error so stream callers see one exception type; the original
                // remains as the inner exception.
                throw new MediaException("Error while decrypting", exception);
            }
        }
    }
}
