namespace Client.Views.AudioTransmit.Private
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.MediaStreaming.DataStreaming;

    using CA.Core.Security.Cryptography;

    /// <summary>
    /// A data channel encrypting output written with Write(buffer, offset, count, ct) using AES.
    /// </summary>
    internal class EncryptedDataChannel : IExtendedDataChannel
    {
        private readonly IAesEncryptionService aesEncryptionService;

        private readonly IExtendedDataChannel wrappedChannel;

        private readonly EncryptionKey encryptionKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedDataChannel" /> class.
        /// </summary>
        /// <param name="aesEncryptionService">
        /// Used to encrypt the written data.
        /// </param>
        /// <param name="wrappedChannel">
        /// The channel to wrap.
        /// </param>
        /// <param name="encryptionKey">
        /// Used to encrypt the written data using AES.
        /// </param>
        public EncryptedDataChannel(IAesEncryptionService aesEncryptionService, IExtendedDataChannel wrappedChannel, EncryptionKey encryptionKey)
        {
            this.aesEncryptionService = aesEncryptionService;
            this.wrappedChannel = wrappedChannel;
            this.encryptionKey = encryptionKey;
        }

        #region IWriteChannel Members

        /// <summary>
        /// Writes the data unencrypted to the wrapped channel. Use Write(buffer, offset, count, ct) to send encrypted data.
        /// </summary>
        public Task WriteAsync(IEnumerable<byte> data, CancellationToken ct)
        {
            // This bypasses encryption entirely, so anything sent here reaches the wrapped channel
            // as plain bytes.
            return this.wrappedChannel.WriteAsync(data, ct);
        }
        
        #endregion

        #region IReadChannel Members

        /// <summary>
        /// Reads from the wrapped channel.
        /// </summary>
        public Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct)
        {
            return this.wrappedChannel.ReadAsync(numberBytes, ct);
        }

        /// <summary>
        /// Reads from the wrapped channel.
        /// </summary>
        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            return this.wrappedChannel.ReadAsync(buffer, offset, count, ct);
        }

        #endregion

        /// <inheritdoc />
        public int Read(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            return this.wrappedChannel.Read(buffer, offset, count, ct);
        }

        /// <summary>
        /// Each call sends one encrypted packet framed by its own length, so the reader can split
        /// packets even though ciphertext length differs from count.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            var encryptedPacket = this.aesEncryptionService.Encrypt(buffer, offset, count, this.encryptionKey);
            this.WritePacket(encryptedPacket, ct);
        }

        /// <summary>
        /// Disposing this channel also disposes the wrapped channel, so the wrapper owns it.
        /// </summary>
        public void Dispose()
        {
            this.wrappedChannel.Dispose();
        }

        /// <summary>
        /// Frame layout is a 4-byte length prefix followed by the packet. BitConverter uses machine
        /// byte order, little-endian on x86/x64, so a 32-byte packet is prefixed with 20 00 00 00.
        /// </summary>
        private void WritePacket(byte[] packet, CancellationToken ct)
        {
            int length = packet.Length;
            byte[] lengthBytes = BitConverter.GetBytes(length);
            // The prefix must be written before the packet; if the second write fails or is
            // cancelled, the stream is left holding a prefix with no body.
            this.wrappedChannel.Write(lengthBytes, 0, lengthBytes.Length, ct);
            this.wrappedChannel.Write(packet, 0, packet.Length, ct);
        }
    }
}
