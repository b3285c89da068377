/*
 * Wraps another data channel and passes every call through to it. Only the synchronous Write with
 * buffer, offset and count changes the data. That method AES-encrypts the slice with the fixed key
 * and sends the ciphertext as one length-prefixed packet. WriteAsync and all reads go to the
 * wrapped channel unchanged. Dispose disposes the wrapped channel, so this object owns it.
 */
namespace Client.LiveView.AudioTransmit.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.MediaStreaming.DataStreaming;

    using CA.Core.Security.Cryptography;

    /// <summary>
    /// Provides client to server streaming data channel with AES encryption
    /// </summary>
    internal class EncryptedDataChannel : IExtendedDataChannel
    {
        private readonly IAesEncryptionService aesEncryptionService;

        private readonly IExtendedDataChannel wrappedChannel;

        private readonly EncryptionKey encryptionKey;

        public EncryptedDataChannel(IAesEncryptionService aesEncryptionService, IExtendedDataChannel wrappedChannel, EncryptionKey encryptionKey)
        {
            this.aesEncryptionService = aesEncryptionService;
            this.wrappedChannel = wrappedChannel;
            this.encryptionKey = encryptionKey;
        }

        public Task WriteAsync(IEnumerable<byte> data, CancellationToken ct)
        {
            return this.wrappedChannel.WriteAsync(data, ct);
        }

        public Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct)
        {
            return this.wrappedChannel.ReadAsync(numberBytes, ct);
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            return this.wrappedChannel.ReadAsync(buffer, offset, count, ct);
        }

        public int Read(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            return this.wrappedChannel.Read(buffer, offset, count, ct);
        }

        public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
        {
            // Only the count bytes starting at offset are encrypted. The ciphertext length can
            // differ from count, which is why the packet carries its own length.
            var encryptedData = this.aesEncryptionService.Encrypt(buffer, offset, count, this.encryptionKey);
            this.WritePacket(encryptedData, ct);
        }

        public void Dispose()
        {
            // Ownership passes to this wrapper, so disposing it also disposes the underlying
            // channel.
            this.wrappedChannel.Dispose();
        }


        /// <summary>
        /// Each packet goes out as two writes: a 4-byte int length in machine byte order, then the
        /// bytes themselves. For example, on a little-endian machine a 48-byte ciphertext is sent
        /// as 30 00 00 00 followed by the 48 bytes.
        /// </summary>
        private void WritePacket(byte[] packet, CancellationToken ct)
        {
            var packetSize = packet.Length;

            var packetSizeBytes = System.BitConverter.GetBytes(packetSize);
            wrappedChannel.Write(packetSizeBytes, 0, packetSizeBytes.Length, ct);
            wrappedChannel.Write(packet, 0, packet.Length, ct);
        }

    }
}
