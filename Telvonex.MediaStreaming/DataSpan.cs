using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Data made of one or more <see cref="ByteArraySpan"/> parts, read as one run of bytes.
    /// </summary>
    public class DataSpan
    {
        private readonly ByteArraySpan[] parts;

        public DataSpan(byte[] data)
            : this(new[] { new ByteArraySpan(data ?? new byte[0]) })
        {
        }

        public DataSpan(IEnumerable<ByteArraySpan> parts)
        {
            if (parts == null)
            {
                throw new ArgumentNullException(nameof(parts));
            }

            this.parts = parts.ToArray();
            this.Length = (uint)this.parts.Sum(p => (long)p.Length);
        }

        public uint Length { get; }

        public byte[] ToByteArray()
        {
            if (this.parts.Length == 1 && this.parts[0].Offset == 0 && this.parts[0].Length == this.parts[0].Buffer.Length)
            {
                return this.parts[0].Buffer;
            }

            var result = new byte[this.Length];
            var position = 0u;
            foreach (var part in this.parts)
            {
                Array.Copy(part.Buffer, part.Offset, result, position, part.Length);
                position += part.Length;
            }

            return result;
        }

        /// <summary>
        /// The data as a single span (the parts joined when there are several).
        /// </summary>
        public ByteArraySpan ToByteArraySpan()
        {
            return this.parts.Length == 1 ? this.parts[0] : new ByteArraySpan(this.ToByteArray());
        }

        public void WriteTo(Action<ByteArraySpan> write)
        {
            foreach (var part in this.parts)
            {
                write(part);
            }
        }

        public static implicit operator DataSpan(byte[] data)
        {
            return data == null ? null : new DataSpan(data);
        }
    }
}
