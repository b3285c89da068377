/*
 * Encrypts each byte segment written to it with the AES service and key and forwards it to a
 * byte-span output as one record: the ciphertext length as 4 BitConverter bytes, then the
 * ciphertext, which is the layout ByteArrayDecryptionFilter reads back. DataSpan writes go through
 * the same path, and Start and Stop simply forward to the output, which must be set once
 * beforehand.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using CA.Core.Security.Cryptography;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Byte array encryption filter.
    /// Writes encrypted byte arrays to the output.
    /// </summary>
    public class ByteArrayEncryptionFilter : IWriteFilter<ByteArraySpan>, IWriteFilter<DataSpan>
    {
        private readonly ILog log = Log.Create();

        private readonly IAesEncryptionService aesEncryptionService;

        private readonly EncryptionKey encryptionKey;

        /// <summary>
        /// Assigned once through Output; Start, Stop and Write all use it.
        /// </summary>
        private IWriteFilter<ByteArraySpan> output;

        /// <summary>
        /// Initializes a new instance of the <see cref="ByteArrayEncryptionFilter" /> class.
        /// </summary>
        public ByteArrayEncryptionFilter(IAesEncryptionService aesEncryptionService, EncryptionKey encryptionKey)
        {
            Parameter.RequiresNotNull(encryptionKey);
            log.Debug("Constructing");

            this.aesEncryptionService = aesEncryptionService;
            this.encryptionKey = encryptionKey;
        }

        /// <summary>
        /// Gets / sets the destination filter that encrypted byte arrays should be output to.
        /// </summary>
        public IWriteFilter<ByteArraySpan> Output
        {
            get => output;
            set
            {
                Parameter.RequiresNotNull(value);
                Asserter.Requires(output == null, "Output filter already set.");

                output = value;
            }
        }

        /// <inheritdoc />
        public void Start()
        {
            log.Debug("Start");
            output.Start();
        }

        /// <inheritdoc />
        public void Stop()
        {
            log.Debug("Stop");
            output.Stop();
        }

        /// <summary>
        /// Encrypts the supplied byte array segment and writes the the existing output.
        /// </summary>
        /// <param name="mediaItem">Byte array span to encrypt and write.</param>
        public void Write(ByteArraySpan mediaItem)
        {
            log.Trace($"{mediaItem.Length} bytes");

            // The span hands its bytes to the delegate; each segment it delivers becomes its own
            // length-prefixed record.
            mediaItem.WriteTo(
                new WriteByteArraySegment(
                    (data, index, length) =>
                    {
                        try
                        {
                            // A segment that is not already a byte[] is copied into one; index and
                            // length pick the part to encrypt.
                            var encryptedBytes = aesEncryptionService.Encrypt(
                                data as byte[] ?? System.Linq.Enumerable.ToArray(data),
                                (int)index,
                                (int)length,
                                encryptionKey);
                            // The prefix carries the ciphertext length, not the plaintext length,
                            // so the reader knows how many bytes to read before decrypting.
                            var lengthBytes = System.BitConverter.GetBytes(encryptedBytes.Length);

                            // Prefix and ciphertext are two separate writes in this order; the
                            // reader expects the 4 length bytes first.
                            output.Write(lengthBytes);
                            output.Write(encryptedBytes);
                        }
                        catch (System.Exception ex) when (ex.IsNotFatal())
                        {
                            throw new Telvonex.MediaStreaming.MediaExceptions.GeneralMediaException("Could not write data to stream.", ex);
                        }
                    }));
        }

        /// <summary>
        /// Writes the data span to the existing output.
        /// </summary>
        /// <param name="mediaItem">Data span to write.</param>
        public void Write(DataSpan mediaItem)
        {
            // Passes this filter's Write to the span, which delivers its content through it.
            mediaItem.WriteTo(this.Write);
        }

        /// <inheritdoc />
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("ByteArrayEncryptionFilter",
                GetHashCode(),
                Output.GetFilterInfo());
        }
    }
}
