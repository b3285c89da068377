/*
 * Wraps one accepted client socket and parses the HTTP request on it: the constructor
 * synchronously reads the request line and the header lines, byte by byte, up to the first empty
 * line. The same BinaryReader then serves any further bytes through Read. GetResponse may be
 * called once; it builds an HttpOutboundResponse on the same socket and hands over ownership of
 * the socket, so Dispose afterwards closes only the reader. If parsing fails with an IOException
 * or a FormatException, the socket is closed before the exception reaches the caller.
 */
namespace MediaServer.Http
{
    using System;
    using System.IO;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.RegularExpressions;

    using Telvonex.Core.Logging;

    /// <summary>
    /// Class representing an incoming HTTP request.
    /// </summary>
    public class HttpIncomingRequest : IByteReadFilter, IDisposable
    {
        /// <summary>
        /// The read line timeout period in seconds.
        /// </summary>
        private const int ReadLineTimeoutInSecs = 10;

        /// <summary>
        /// Is true when the response stream has been returned.
        /// </summary>
        private bool responseFetched;

        /// <summary>
        /// The socket from which to read the request.
        /// </summary>
        private Socket socket;

        /// <summary>
        /// Reader used when reading from the socket.
        /// </summary>
        private BinaryReader binaryReader;

        /// <summary>
        /// True when the object has been disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Collection of HTTP headers and values associated with the incoming request.
        /// </summary>
        private HttpHeaderCollection headers = new HttpHeaderCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpIncomingRequest"/> class.
        /// </summary>
        /// <param name="socket">
        /// The <see cref="Socket"/> to read the incoming HTTP request from.
        /// </param>
        public HttpIncomingRequest(Socket socket)
        {
            // Checked before any read, so nothing is touched when no socket is given.
            if (socket == null)
            {
                throw new ArgumentNullException("socket");
            }

            this.socket = socket;

            // read headers
            try
            {
                // Blocks until the blank line that ends the headers arrives. EndOfStreamException
                // from a closed connection derives from IOException, so it is also handled below.
                this.ReadHeaders();
            }
            catch (IOException)
            {
                // Closes the socket on a broken or malformed request so that the connection does
                // not stay open, then rethrows the exception unchanged.
                this.socket.Close();
                this.socket = null;
                throw;
            }
            catch (FormatException)
            {
                this.socket.Close();
                this.socket = null;
                throw;
            }
        }

        /// <summary>
        /// Gets or sets the HTTP request method from the incoming header.
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// Gets or sets the HTTP request path from the incoming header.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the HTTP version from the incoming header.
        /// </summary>
        public string HttpVersion { get; set; }

        /// <summary>
        /// Gets the collection of headers and associated values for the incoming request.
        /// </summary>
        public HttpHeaderCollection Headers
        {
            get
            {
                return this.headers;
            }
        }

        /// <summary>
        /// Returns an outbound response filter in response to the received incoming request.
        /// </summary>
        /// <returns>
        /// The outbound response filter.
        /// </returns>
        public HttpOutboundResponse GetResponse()
        {
            // A second call throws, because the socket has already been given to the first
            // response.
            if (this.responseFetched)
            {
                throw new InvalidOperationException("Response already fetched");
            }

            // Carries over the version from the request line; the response constructor throws
            // ArgumentException unless it is exactly "1.0" or "1.1", and in that case this object
            // keeps its socket.
            var response = new HttpOutboundResponse(this.socket, this.HttpVersion);
            // BinaryReader.Close closes the NetworkStream; that stream was created without socket
            // ownership, so the socket stays open for the response.
            this.binaryReader.Close();
            // Clearing the field stops a later Dispose from closing the socket that the response
            // now owns.
            this.socket = null;
            this.responseFetched = true;
            return response;
        }
        
        /// <summary>
        /// Closes the underlying reader and socket.
        /// </summary>
        public void Close()
        {
            // Same as Dispose, so calling it more than once is harmless.
            this.Dispose();
        }

        /// <summary>
        /// Reads [length] bytes from the filter into the buffer.
        /// </summary>
        /// <param name="buffer">
        /// Buffer to hold the data.
        /// </param>
        /// <param name="offset">
        /// Offset into the buffer to start writing data.
        /// </param>
        /// <param name="length">
        /// The requested amount of bytes.
        /// </param>
        /// <returns>
        /// Returns the read size.
        /// </returns>
        public int Read(byte[] buffer, int offset, int length)
        {
            // Arguments are checked before any socket access.
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (buffer.Length < length - offset)
            {
                throw new ArgumentException("Buffer is to short");
            }

            // Blocks until at least one byte is available, the peer closes, or an error occurs.
            try
            {
                return this.ReadFromSocket(buffer, offset, length);
            }
            catch (IOException e)
            {
                // An IOException is logged and reported as 0, which the caller cannot tell apart
                // from a normal end of stream.
                Log.Error("Read:" + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Matches a HTTP request header. Can be used to verify that the header is a HTTP request header. Returns
        /// a Match with <c>Method</c> and <c>RequestPath</c>.
        /// </summary>
        /// <param name="line">
        /// The line to match.
        /// </param>
        /// <returns>
        /// The given match.
        /// </returns>
        public static Match MatchHttpRequest(string line)
        {
            // For "GET /stream/1 HTTP/1.1" this gives Method "GET", RequestPath "/stream/1" and
            // HttpVersion "1.1". The method may be empty and the path cannot contain spaces.
            return Regex.Match(line, @"^(?<Method>[a-zA-Z]*) (?<RequestPath>[^ ]*) HTTP/(?<HttpVersion>.*)$");
        }

        /// <summary>
        /// Matches a HTTP header, used to populate a collection of HTTP message headers. Can be used to check for
        /// a HTTP header entry. Returns a match with <c>Key</c> and <c>Value</c>.
        /// </summary>
        /// <param name="line">
        /// The line to match.
        /// </param>
        /// <returns>
        /// The given match.
        /// </returns>
        public static Match MatchHttpHeader(string line)
        {
            // Key stops at the first colon and Value takes the rest, including any later colons;
            // for "Range: npt=0:10" Key is "Range" and Value is " npt=0:10". Both are trimmed by
            // the caller.
            return Regex.Match(line, @"^(?<Key>[^:]*):(?<Value>.*)$");
        }

        /// <summary>
        /// Dispose the object and release resources.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed after releasing resources.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the object and release resources.
        /// </summary>
        /// <param name="disposing">
        /// Indicating whether or not dispose was called from the dispose method.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose or Close calls return here.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.binaryReader != null)
                {
                    // Closes the reader and its NetworkStream; after GetResponse this has already
                    // happened once.
                    this.binaryReader.Close();
                }

                if (this.socket != null)
                {
                    // Reached only while this object still owns the socket, that is, before
                    // GetResponse.
                    this.socket.Close();
                    this.socket = null;
                }
            }

            this.disposed = true;
        }

        /// <summary>
        /// Reads the incoming request headers from the underlying socket.
        /// </summary>
        private void ReadHeaders()
        {
            // The reader is kept in a field because Read and GetResponse use it after the headers
            // are parsed.
            this.binaryReader = new BinaryReader(new NetworkStream(this.socket));
            string line = this.ReadLineFromSocket();

            // The first line must be a request line; anything else throws FormatException, and the
            // constructor then closes the socket.
            Match httpRequestMatch = MatchHttpRequest(line);
            if (!httpRequestMatch.Success)
            {
                throw new FormatException("Invalid Http request received");
            }

            this.Method = httpRequestMatch.Groups["Method"].Value;
            this.Path = httpRequestMatch.Groups["RequestPath"].Value;
            this.HttpVersion = httpRequestMatch.Groups["HttpVersion"].Value;

            // An empty line, either bare LF or CRLF, ends the header block and leaves the stream
            // at the first body byte.
            while ((line = this.ReadLineFromSocket()).Length > 0)
            {
                // now add the headers in to the collection
                Match httpHeaderMatch = MatchHttpHeader(line);
                // Any header line without a colon rejects the whole request.
                if (!httpHeaderMatch.Success)
                {
                    throw new FormatException("Invalid Http request received");
                }

                // Whitespace around key and value is trimmed, and repeated keys are merged into
                // one entry by HttpHeaderCollection.Add.
                this.headers.Add(httpHeaderMatch.Groups["Key"].Value.Trim(), httpHeaderMatch.Groups["Value"].Value.Trim());
            }
        }

        /// <summary>
        /// Reads data from the underlying socket into the given buffer.
        /// </summary>
        /// <param name="buffer">
        /// The buffer to read the data into.
        /// </param>
        /// <param name="offset">
        /// Offset into the buffer to begin writing the read data.
        /// </param>
        /// <param name="size">
        /// Requested amount of data to read.
        /// </param>
        /// <returns>
        /// Actual size of the read.
        /// </returns>
        private int ReadFromSocket(byte[] buffer, int offset, int size)
        {
            // Blocking read of data from the socket
            return this.binaryReader.Read(buffer, offset, size);
        }

        /// <summary>
        /// Reads a line consisting of characters encoded in the ASCII character set from the underlying socket.
        /// </summary>
        /// <returns>
        /// The read line as a string.
        /// </returns>
        private string ReadLineFromSocket()
        {
            // The deadline covers the whole line but is checked only between bytes, so one
            // blocking ReadByte can wait past it.
            var start = DateTime.UtcNow;
            var sb = new StringBuilder();
            while (true)
            {
                if (DateTime.UtcNow - start > TimeSpan.FromSeconds(ReadLineTimeoutInSecs))
                {
                    throw new TimeoutException("Timed out reading");
                }

                //Blocking read of each character
                byte subject = this.binaryReader.ReadByte();

                // 10 == \n
                // 13 == \r
                if (subject == 13)
                {
                    // Every CR is dropped wherever it appears, so lines ended by either CRLF or LF
                    // alone are accepted.
                    continue;
                }

                // return when new line is read, tested with vlc
                if (subject == 10)
                {
                    // The LF itself is not added to the line.
                    break;
                }

                // Each byte maps to the char with the same code, 0 to 255, with no multi-byte
                // decoding.
                sb.Append(Convert.ToChar(subject));
            }

            return sb.ToString();
        }
    }
}
