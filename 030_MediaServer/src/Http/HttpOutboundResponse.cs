/*
 * Writes an HTTP response to a socket taken over from HttpIncomingRequest.GetResponse. The caller
 * sets StatusCode, StatusPhrase and Headers first; the first Write call sends the status line and
 * the headers once, as ASCII, and every Write then sends its bytes directly to the socket, with no
 * framing and no check against Content-Length. Header changes made after the first Write are never
 * sent. Close and Dispose shut the socket down and drop the reference to it.
 */
namespace MediaServer.Http
{
    using System;
    using System.Globalization;
    using System.Net.Sockets;
    using System.Text;

    using Telvonex.Core.Logging;

    using CA.Core;

    /// <summary>
    /// Class representing an outbound HTTP response.
    /// </summary>
    public class HttpOutboundResponse : IByteWriteFilter, IDisposable
    {
        /// <summary>
        /// The default socket send timeout.
        /// </summary>
        private static readonly TimeSpan SocketSendTimeout = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Is true once the headers have been sent.
        /// </summary>
        private bool headersSent;

        /// <summary>
        /// Socket to write the outbound response data to.
        /// </summary>
        private Socket socket;

        /// <summary>
        /// True if object has been disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Collection of HTTP headers and values associated with the outbound response.
        /// </summary>
        private readonly HttpHeaderCollection headers = new HttpHeaderCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpOutboundResponse"/> class.
        /// </summary>
        /// <param name="socket">
        /// Socket to send the outbound HTTP response to.
        /// </param>
        /// <param name="httpVersion">
        /// HTTP version for the response (versions: 1.0 and 1.1)
        /// </param>
        internal HttpOutboundResponse(Socket socket, string httpVersion)
        {
            if (socket == null)
            {
                throw new ArgumentNullException("socket");
            }

            // Compared as exact strings, so "1.1 " or "HTTP/1.1" is rejected.
            if (httpVersion != "1.0" && httpVersion != "1.1")
            {
                throw new ArgumentException("Http version must be 1.0 or 1.1");
            }

            this.socket = socket;
            // Limits each blocking Send to 15000 ms; a send that takes longer fails with
            // SocketException.
            socket.SendTimeout = (int)SocketSendTimeout.TotalMilliseconds;
            this.HttpVersion = httpVersion;
        }

        /// <summary>
        /// Gets or sets the HTTP status code for the response.
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the HTTP status phrase for the response.
        /// </summary>
        public string StatusPhrase { get; set; }

        /// <summary>
        /// Gets or sets the HTTP version for the response.
        /// </summary>
        public string HttpVersion { get; set; }

        /// <summary>
        /// Gets the collection of headers and associated values for the outbound response.
        /// </summary>
        public HttpHeaderCollection Headers
        {
            get
            {
                return this.headers;
            }
        }

        /// <summary>
        /// Gets the content (entity) length of the response.
        /// </summary>
        public int ContentLength
        {
            get
            {
                // A missing header is reported as 0.
                if (!this.Headers.Contains("Content-Length"))
                {
                    return 0;
                }

                // Multiple values are joined with ", " before parsing; GetValueOrDefault turns an
                // empty parse result into 0.
                return NumberParsing.TryParseInt(this.headers["Content-Length"]).GetValueOrDefault();
            }
        }

        /// <summary>
        /// Writes the outbound HTTP response.
        /// </summary>
        public void Write()
        {
            // Sends only the status line and headers, and only if they have not been sent yet, for
            // example for a response with no body.
            this.Write(null);
        }

        /// <summary>
        /// Writes media data to an HTTP response.
        /// </summary>
        /// <param name="data">
        /// The media data to write to the response.
        /// </param>
        /// <returns>
        /// The number of bytes sent to the <see cref="Socket"/>.
        /// </returns>
        public int Write(byte[] data)
        {
            try
            {
                // Headers are sent exactly once, before the first data bytes.
                if (!this.headersSent)
                {
                    this.WriteHeadersAndContent();
                }

                // Post data as is, so that the client can read the stream
                // Content-Length is not respected as we send stream data that is of no specific size.
                return data != null ? this.socket.Send(data) : 0;
            }
            catch (SocketException e)
            {
                // This one is used a lot in the unit tests, since there's never any actual data to send  - otherwise the requester should receive the same exception.
                Log.Info("Could not write media data: {0}", e.Message);
                // Logged at info level and rethrown, so the caller still sees the failure.
                throw;
            }
            catch (ObjectDisposedException e)
            {
                Log.Warn("Unexpected error: {0}", e.Message);
                // Raised when writing to a socket that has already been closed; logged and
                // rethrown.
                throw;
            }
        }

        /// <summary>
        /// Closes the underlying socket and suppress any data being send.
        /// </summary>
        public void Close()
        {
            // After the first call the field is null, so later calls and Dispose do nothing.
            if (this.socket != null)
            {
                if (this.socket.Connected)
                {
                    // Shutting down both directions before Close lets pending data go out and
                    // tells the peer the stream has ended.
                    this.socket.Shutdown(SocketShutdown.Both);
                    this.socket.Close();
                }

                this.socket = null;
            }
        }

        /// <summary>
        /// Dispose the object and release resources.
        /// </summary>
        public void Dispose()
        {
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
            // Close runs at most once, and only on an explicit Dispose.
            if (disposing && !this.disposed)
            {
                this.Close();
            }

            this.disposed = true;
        }

        /// <summary>
        /// Writes the outbound HTTP response headers.
        /// </summary>
        private void WriteHeadersAndContent()
        {
            // Encoding.ASCII turns any non-ASCII character in a header into '?'.
            byte[] headers = Encoding.ASCII.GetBytes(this.GetHeadersAsString());

            // A send that returns fewer bytes than the header block fails the whole response, and
            // headersSent stays false.
            if (this.socket.Send(headers) < headers.Length)
            {
                throw new InvalidOperationException("Unable to write complete headers");
            }

            // Set only after a complete send, so every later Write skips the headers.
            this.headersSent = true;
        }

        /// <summary>
        /// Gets the response headers as a string with standard line end.
        /// </summary>
        /// <returns>
        /// The response headers as a string.
        /// </returns>
        private string GetHeadersAsString()
        {
            var sb = new StringBuilder();
            // Produces, for example, "HTTP/1.1 200 OK" followed by CRLF; unset StatusCode or
            // StatusPhrase fields become empty text.
            sb.AppendFormat(CultureInfo.CurrentCulture, "HTTP/{0} {1} {2}\r\n", this.HttpVersion, this.StatusCode, this.StatusPhrase);

            foreach (HttpHeaderEntryCollection header in this.headers)
            {
                // One line per header name, with repeated values already joined by ", ".
                sb.AppendFormat(CultureInfo.CurrentCulture, "{0}: {1}\r\n", header.Key, header.Value);
            }

            // The empty CRLF line ends the header block, so anything sent after it is body.
            sb.Append("\r\n");
            return sb.ToString();
        }
    }
}
