using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace Telvonex.Remoting.Wire
{
    /// <summary>
    /// Length-prefixed frames of data-contract XML, and the XML form of single values.
    /// </summary>
    internal static class Framing
    {
        private const int MaxFrameLength = 64 * 1024 * 1024;

        public static async Task WriteAsync<T>(Stream stream, T message, CancellationToken ct)
        {
            var bytes = Encoding.UTF8.GetBytes(ToXml(typeof(T), message));
            var length = BitConverter.GetBytes(bytes.Length);
            await stream.WriteAsync(length, 0, length.Length, ct).ConfigureAwait(false);
            await stream.WriteAsync(bytes, 0, bytes.Length, ct).ConfigureAwait(false);
            await stream.FlushAsync(ct).ConfigureAwait(false);
        }

        public static async Task<T> ReadAsync<T>(Stream stream, CancellationToken ct)
        {
            var length = BitConverter.ToInt32(await ReadExactlyAsync(stream, 4, ct).ConfigureAwait(false), 0);
            if (length < 0 || length > MaxFrameLength)
            {
                throw new IOException($"Invalid frame length {length}");
            }

            var bytes = await ReadExactlyAsync(stream, length, ct).ConfigureAwait(false);
            return (T)FromXml(typeof(T), Encoding.UTF8.GetString(bytes));
        }

        public static string ToXml(Type type, object value)
        {
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text))
            {
                new DataContractSerializer(type).WriteObject(writer, value);
            }

            return text.ToString();
        }

        public static object FromXml(Type type, string xml)
        {
            if (xml == null)
            {
                return null;
            }

            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return new DataContractSerializer(type).ReadObject(reader);
            }
        }

        private static async Task<byte[]> ReadExactlyAsync(Stream stream, int count, CancellationToken ct)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = await stream.ReadAsync(buffer, read, count - read, ct).ConfigureAwait(false);
                if (n == 0)
                {
                    throw new EndOfStreamException("Connection closed by the peer");
                }

                read += n;
            }

            return buffer;
        }
    }
}
