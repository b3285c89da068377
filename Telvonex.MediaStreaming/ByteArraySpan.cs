using System;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A window on a byte array: no copy is made until <see cref="ToByteArray"/> is called.
    /// </summary>
    public class ByteArraySpan
    {
        public ByteArraySpan(byte[] buffer)
            : this(buffer, 0, buffer == null ? 0u : (uint)buffer.Length)
        {
        }

        public ByteArraySpan(byte[] buffer, uint offset, uint length)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            if ((ulong)offset + length > (ulong)buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }

            this.Buffer = buffer;
            this.Offset = offset;
            this.Length = length;
        }

        public byte[] Buffer { get; }

        public uint Offset { get; }

        public uint Length { get; }

        public byte[] ToByteArray()
        {
            var result = new byte[this.Length];
            Array.Copy(this.Buffer, this.Offset, result, 0, this.Length);
            return result;
        }

        public void WriteTo(Action<ByteArraySpan> write)
        {
            write(this);
        }

        public void WriteTo(WriteByteArraySegment write)
        {
            write(this.Buffer, this.Offset, this.Length);
        }

        public static implicit operator ByteArraySpan(byte[] buffer)
        {
            return buffer == null ? null : new ByteArraySpan(buffer);
        }

        public static implicit operator DataSpan(ByteArraySpan span)
        {
            return new DataSpan(new[] { span });
        }
    }
}
