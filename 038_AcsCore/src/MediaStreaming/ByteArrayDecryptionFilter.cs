/*
 * Reads length-prefixed encrypted records from an input span filter, decrypts each with the AES
 * service and key, and hands out the plaintext in caller-sized pieces. Each record is a 4-byte
 * length read with BitConverter followed by that many ciphertext bytes, the layout
 * ByteArrayEncryptionFilter writes. When a caller asks for fewer bytes than a decrypted record
 * holds, the rest stays in dataArray, with dataArrayIndex marking the next unread byte, and later
 * Read calls serve it. Input must be set once before Start, which clears any leftover plaintext.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using CA.Core.Security.Cryptography;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// The byte array decryption filter is an <see cref="IByteReadFilter" />.
    /// Spans of arbitrary length are read from the byte array input.
    /// </summary>
    public class ByteArrayDecryptionFilter : IByteReadFilter
    {
        private const int IntSize = sizeof(int);

        private readonly ILog log = Log.Create();

        private readonly IAesEncryptionService aesEncryptionService;

        private readonly EncryptionKey encryptionKey;

        private IDataSpanReadFilter input;
        /// <summary>
        /// Decrypted bytes not yet returned, or null when the next Read must fetch a new record.
        /// </summary>
        private byte[] dataArray;
        private uint dataArrayIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="ByteArrayDecryptionFilter" /> class.<see cref="IByteReadFilter" />.
        /// </summary>
        public ByteArrayDecryptionFilter(IAesEncryptionService aesEncryptionService, EncryptionKey encryptionKey)
        {
            Parameter.RequiresNotNull(encryptionKey);
            log.Debug("Constructing");

            this.aesEncryptionService = aesEncryptionService;
            this.encryptionKey = encryptionKey;
        }

        /// <summary>
        /// Gets the bytes available in the internal data buffer.
        /// </summary>
        private uint NumberAvailableBytes => (uint)dataArray.Length - dataArrayIndex;

        /// <summary>
        /// Gets / sets the input filter.
        /// </summary>
        public IDataSpanReadFilter Input
        {
            get => input;
            set
            {
                Parameter.RequiresNotNull(value);
                // Input may be assigned only once.
                Asserter.Requires(input == null, "Input filter already set.");

                input = value;
            }
        }

        /// <inheritdoc />
        public void Start()
        {
            Asserter.Requires(input != null, "Missing output filter.");

            log.Debug("Start");
            input.Start();

            // Discards plaintext left over from an earlier run so the next Read begins with a
            // fresh record.
            dataArray = null;
            dataArrayIndex = 0;
        }

        /// <inheritdoc />
        public int Read(byte[] buffer, int offset, int count)
        {
            Parameter.RequiresNotNull(buffer);
            Parameter.Requires(offset >= 0);
            Parameter.Requires(count >= 0);
            Parameter.Requires(offset + count <= buffer.Length);

            log.Trace($"Read request for {count} bytes");

            // A read never spans two records: it is served wholly from a fresh record or wholly
            // from the held remainder, so it can return fewer than count bytes.
            var numberOfBytes = dataArray == null
                ? ReadWhenEmptyDataArray(buffer, offset, count)
                : ReadWhenAvailableDataArray(buffer, offset, count);

            log.Trace($"{numberOfBytes} bytes were read");

            return numberOfBytes;
        }

        byte[] IByteReadFilter.Read()
        {
            // Only the buffer-filling Read overload is supported.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("ByteArrayDecryptionFilter",
                GetHashCode(),
                Input.GetFilterInfo());
        }

        /// <summary>
        /// Reads the specified count of bytes into the buffer starting with from the offset
        /// from previously retrieved encrypted buffer.
        /// </summary>
        /// <param name="buffer">Buffer to read bytes into.</param>
        /// <param name="offset">Offset into the provided buffer.</param>
        /// <param name="count">Number of bytes to read.</param>
        private int ReadWhenAvailableDataArray(byte[] buffer, int offset, int count)
        {
            // Example: 70 bytes remain and count is 100, so all 70 are copied, the array is
            // released and 70 is returned. The equal case also lands here, so a fully consumed
            // record never lingers as an empty remainder.
            if (count >= NumberAvailableBytes)
            {
                // Requested and available count is identical.
                // Requested count is larger than available
                // return all available frames.
                Array.Copy(dataArray, dataArrayIndex, buffer, offset, NumberAvailableBytes);
                // NumberAvailableBytes reads dataArray, so the count is captured before the array
                // is cleared.
                var availableBytes = NumberAvailableBytes;

                dataArray = null;
                dataArrayIndex = 0;

                return (int)availableBytes;
            }

            // Requested frames are fewer than available, copy expected range
            // and update state with new start index
            Array.Copy(dataArray, dataArrayIndex, buffer, offset, count);
            // Example: with 70 remaining and count 50, 50 bytes are copied and the index moves on
            // by 50, leaving 20 for the next Read.
            dataArrayIndex += (uint)count;

            return count;
        }

        /// <summary>
        /// Load encrypted byte segment from input to data array, if the encryption method allows smaller count than
        /// provided, the method will return the requested count from the decrypted data. The remaining decrypted
        /// bytes will be served in the next request.
        /// </summary>
        /// <param name="buffer">Buffer to read into.</param>
        /// <param name="offset">Offset into the buffer.</param>
        /// <param name="count">Number of bytes to read.</param>
        private int ReadWhenEmptyDataArray(byte[] buffer, int offset, int count)
        {
            // The prefix is decoded in the machine's byte order, so it must match the writer's
            // BitConverter.GetBytes.
            var encryptedLength = BitConverter.ToUInt32(input.Read(IntSize).ToByteArray(), 0);
            var dataSpan = input.Read(encryptedLength);
            // An empty span is treated as end of input and reported as 0 read, leaving the held
            // state untouched.
            if (dataSpan.Length == 0)
            {
                return 0;
            }

            var data = aesEncryptionService.Decrypt(dataSpan.ToByteArray(), encryptionKey);
            log.Trace($"{data.Length} bytes were decrypted");

            // Example: a 100-byte record with count 30 copies 30 and keeps the array with index
            // 30; with count 0 nothing is copied and the whole record is kept.
            var numberOfAvailableBytes = Math.Min(count, data.Length);
            Array.Copy(data, 0, buffer, offset, numberOfAvailableBytes);

            // If count is smaller than decoded data array
            if (count < data.Length)
            {
                dataArray = data;
                dataArrayIndex = (uint)numberOfAvailableBytes;
            }
            else
            {
                // reset to usable state
                dataArray = null;
                dataArrayIndex = 0;
            }

            return numberOfAvailableBytes;
        }
    }
}
