/*
 * Decodes base64 text pulled from another IByteReadFilter into raw bytes for any requested length.
 * Read first hands out bytes left over from the previous call. ReadFromStream then fetches just
 * enough base64 characters for the rest, drops CR and LF, decodes them and keeps any surplus. The
 * leftover bytes in internalBuffer and their count are the only state carried between calls.
 */
namespace MediaServer.Http.Filters
{
    using System;
    using System.Text;

    public class Base64DecoderFilter : IByteReadFilter
    {
        private readonly IByteReadFilter input;
        private int bytesInInternalBuffer;
        /// <summary>
        /// Two bytes are enough. A request is rounded up to whole 4-character groups, each decoding
        /// to at most 3 bytes, so at most 2 decoded bytes can exceed it.
        /// </summary>
        private readonly byte[] internalBuffer = new byte[2];

        public Base64DecoderFilter(IByteReadFilter readFilter)
        {
            this.input = readFilter;
        }

        public int Read(byte[] buffer, int offset, int length)
        {
            int bytesProcessed = this.ReadFromInternalBuffer(buffer, offset, length);
            int read = 0;
            if (length > bytesProcessed)
            {
                read = this.ReadFromStream(buffer, offset + bytesProcessed, length - bytesProcessed);
            }

            return bytesProcessed + read;
        }

        private int ReadFromInternalBuffer(byte[] buffer, int offset, int length)
        {
            int bytesToCopy = Math.Min(length, this.bytesInInternalBuffer);
            Array.Copy(this.internalBuffer, 0, buffer, offset, bytesToCopy);
            this.bytesInInternalBuffer -= bytesToCopy;

            // When only one of two stashed bytes was taken, the second moves to the front so the
            // next read starts at index 0.
            if (bytesToCopy == 1)
            {
                this.internalBuffer[0] = this.internalBuffer[1];
            }

            return bytesToCopy;
        }

        private int ReadFromStream(byte[] buffer, int offset, int length)
        {
            // Four base64 characters per started group of three bytes. For length 4, two groups
            // give 8 characters, which decode to at most 6 bytes.
            int remaining = ((length / 3) + (length % 3 > 0 ? 1 : 0)) * 4;
            int offsetCopy = 0;
            byte[] base64Buffer = new byte[remaining];
            while (offsetCopy < remaining)
            {
                int read = this.input.Read(base64Buffer, offsetCopy, remaining - offsetCopy);
                // End of input stops collecting; the characters gathered so far are decoded.
                if (read == 0)
                {
                    break;
                }

                // Line breaks are squeezed out in place, so only kept characters advance
                // offsetCopy and the loop asks for more to fill the gap.
                read = RemoveNewLineCharacters(base64Buffer, offsetCopy, read);
                offsetCopy += read;
            }

            if (offsetCopy % 4 > 0)
            {
                // This is not a valid base64 string
                throw new InvalidOperationException();
            }

            var bufferOut = Convert.FromBase64String(Encoding.ASCII.GetString(base64Buffer, 0, offsetCopy));
            int result = Math.Min(bufferOut.Length, length);
            Array.Copy(bufferOut, 0, buffer, offset, result);

            // Decoded bytes beyond the requested length are stashed away for the next read
            this.bytesInInternalBuffer = bufferOut.Length - result;
            Array.Copy(bufferOut, result, this.internalBuffer, 0, this.bytesInInternalBuffer);

            return result;
        }

        /// <summary>
        /// Compacts the range in place and returns how many bytes were kept. For "AB\r\nCD" the
        /// result is 4, with "ABCD" at the front.
        /// </summary>
        private static int RemoveNewLineCharacters(byte[] buffer, int offset, int count)
        {
            int j = offset - 1;
            for (int i = offset; i < offset + count; i++)
            {
                if ((buffer[i] != 0xD) && (buffer[i] != 0xA))
                {
                    j++;
                    if (i != j)
                    {
                        buffer[j] = buffer[i];
                    }
                }
            }

            return 1 + j - offset;
        }
    }
}
