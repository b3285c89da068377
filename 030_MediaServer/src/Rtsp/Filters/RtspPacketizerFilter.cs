/*
 * Reads RTSP traffic from a byte stream and turns it into packet objects. Read looks at the first
 * four bytes: a 0x24 byte means interleaved binary data, the bytes "RTSP" mean a response, and
 * anything else is treated as the start of a request line. Lines are read one byte at a time, so
 * the reader never consumes bytes beyond the current message.
 */
namespace MediaServer.Rtsp.Filters
{
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Text;
    using System;
    using MediaServer.Sdp;

    public class RtspPacketizerFilter : IRtspPacketReadFilter
    {
        IByteReadFilter input;
        
        public RtspPacketizerFilter(IByteReadFilter input)
        {
            this.input = input;
        }

        /// <summary>
        /// Returns null when the stream ends before four bytes arrive. Other parse failures throw.
        /// </summary>
        public RtspPacket Read()
        {
            var buffer = new byte[4];
            if (ReadExactly(buffer, 0, 4) != 4)
            {
                // map stream EOF to null return value
                return null;
            }

            if (buffer[0] == 0x24)
            {
                return ReadInterleavedData(buffer);
            }
            else if (buffer[0] == 0x52 && buffer[1] == 0x54 && buffer[2] == 0x53 && buffer[3] == 0x50) // "RTSP"
            {
                return ReadResponse();
            }

            // The four bytes already read become the start of the request line.
            return ReadRequest(buffer);
        }

        /// <summary>
        /// Loops until count bytes have been read or the input returns 0, and returns the number
        /// actually read.
        /// </summary>
        private int ReadExactly(byte[] buffer, int offset, int count)
        {
            var read = 0;
            do
            {
                var n = input.Read(buffer, offset + read, count - read);
                if (n == 0)
                {
                    break;
                }
                read += n;
            } while (read < count);
            return read;
        }

        /// <summary>
        /// Reads up to an LF, dropping every CR. End of stream also ends the line, so it can return
        /// a partial or empty string.
        /// </summary>
        private string ReadLineAsString()
        {
            var byteBuffer = new byte[1];
            var stringBuffer = new StringBuilder();
            while (true)
            {
                var n = input.Read(byteBuffer, 0, 1);
                if (n == 0)
                {
                    break;
                }
                
                if (byteBuffer[0] == 13)
                {
                    continue;// skip CR
                }

                if (byteBuffer[0] == 10)
                {
                    break;
                }

                // Each byte maps directly to the character with the same code, without any
                // encoding step.
                stringBuffer.Append(System.Convert.ToChar(byteBuffer[0]));
                
            }
            return stringBuffer.ToString();
        }

        private RtspInterleavedData ReadInterleavedData(byte[] buffer)
        {
            // Byte 1 is the channel and bytes 2 to 3 hold the big-endian payload length. For
            // example, 24 00 05 DC gives 1500 bytes and a 1504-byte buffer that keeps the four
            // prefix bytes.
            var dataLength = (buffer[2] << 8) | buffer[3];
            var messageBuffer = new byte[dataLength + 4];
            Array.Copy(buffer, messageBuffer, 4);
            var read = ReadExactly(messageBuffer, 4, dataLength);
            // A stream that ends early raises an error instead of returning a short packet.
            if (read != dataLength)
            {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.InvariantCulture, "Expected to read {0} bytes of data from camera but read {1}.", dataLength, read));
            }
            return new RtspInterleavedData(messageBuffer);
        }

        private RtspResponse ReadResponse()
        {
            RtspResponse response = new RtspResponse();
            var line = ReadLineAsString();
            // "RTSP" has already been consumed, so the line starts at "/", as in "/1.0 200 OK".
            var regex = new Regex("^/(?<RtspVersion>\\d\\.\\d) (?<StatusCode>\\d{3}) (?<StatusPhrase>[^\\r^\\n]*)");
            var match = regex.Match(line);
            if (!match.Success)
            {
                throw new InvalidOperationException();
            }

            response.StatusCode = match.Groups["StatusCode"].Value;
            response.StatusPhrase = match.Groups["StatusPhrase"].Value;
            response.RtspVersion = match.Groups["RtspVersion"].Value;

            // Stops at the first line of two characters or fewer, which includes the blank line
            // after the headers. Lines without a colon are ignored.
            while((line = ReadLineAsString()).Length > 2)
            {
                // The key runs up to the first colon and the value is the rest; both are trimmed.
                regex = new Regex("^(?<Key>[^:]*):(?<Value>.*)$");
                match = regex.Match(line);
                if (match.Success)
                {
                    response.Headers.Add(match.Groups["Key"].Value.Trim(), match.Groups["Value"].Value.Trim());
                }
            }

            // SDP data?
            if (response.Headers.ContentLength > 0)
            {
                // The body is parsed as SDP when the headers announce a positive Content-Length.
                var sdpBuffer = new byte[response.Headers.ContentLength];
                ReadExactly(sdpBuffer, 0, response.Headers.ContentLength);
                response.SdpData = SdpSessionDescription.Parse(sdpBuffer);
            }

            return response;
        }

        private RtspRequest ReadRequest(byte[] buffer)
        {
            var line = Encoding.ASCII.GetString(buffer);
            line = line + ReadLineAsString();
            var regex =
                new Regex("^(?<Method>[^ ]*) (?<RequestUri>[^ ]*) RTSP/(?<RtspVersion>\\d.\\d)");
            var match = regex.Match(line);
            if (!match.Success)
            {
                throw new InvalidOperationException();
            }

            var request = new RtspRequest();

            request.Method = match.Groups["Method"].Value;
            // RtspUri accepts only rtsp and rtspu schemes and throws FormatException for any
            // other.
            request.RequestUri = new RtspUri(match.Groups["RequestUri"].Value);
            request.RtspVersion = match.Groups["RtspVersion"].Value;

            while ((line = ReadLineAsString()).Length > 2)
            {
                regex = new Regex("^(?<Key>[^:]*):(?<Value>.*)$");
                match = regex.Match(line);
                if (match.Success)
                {
                    request.Headers.Add(match.Groups["Key"].Value.Trim(), match.Groups["Value"].Value.Trim());
                }
            }
            return request;
        }
    }
}
