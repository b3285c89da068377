namespace Client.Recording.StreamBuffer.Private
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net;
    
    using Telvonex.Core;
    using Telvonex.Core.Logging;

    /// <summary>
    /// The media stream client is responsible for connect to server and give out a stream to read from or write to.
    /// </summary>
    public class MediaStreamClient : IDisposable
    {
        private const string UrlPattern = "http://{0}:{1}/{2}";

        private readonly HttpWebRequest webRequest;

        private HttpWebResponse response;

        private bool disposed;

        private int timeout;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaStreamClient"/> class.
        /// </summary>
        /// <param name="address">
        /// The address of the server to stream with.
        /// </param>
        /// <param name="port">
        /// The port of the server to stream with.
        /// </param>
        /// <param name="streamId">
        /// A string identifying the media stream to read.
        /// </param>
        public MediaStreamClient(string address, int port, string streamId)
        {
            // Invariant culture keeps the port free of group separators, so port 8080 formats as
            // 8080 under any locale.
            var uri = new Uri(string.Format(CultureInfo.InvariantCulture, UrlPattern, address, port, streamId));
            // The request is created once, so each instance can connect only one time.
            webRequest = WebRequest.Create(uri) as HttpWebRequest;
        }

        /// <summary>
        /// In milliseconds, as passed to HttpWebRequest.Timeout; zero keeps the request's default.
        /// </summary>
        public int Timeout
        {
            get 
            { 
                return timeout; 
            }

            set 
            { 
                timeout = value; 
            }
        }

        /// <summary>
        /// Opens a network stream for reading from the server.
        /// </summary>
        /// <returns>A network stream ready for reading.</returns>
        public Stream ConnectReadStream()
        {
            if (timeout != 0)
            {
                webRequest.Timeout = timeout;
            }

            // The response is kept so Dispose can close it and release the connection.
            response = (HttpWebResponse)webRequest.GetResponse();
            return response.GetResponseStream();
        }

        /// <summary>
        /// Opens a network stream for writing to the server.
        /// </summary>
        /// <returns>The <see cref="Stream"/> used to write data with.</returns>
        public Stream ConnectWriteStream()
        {
            if (timeout != 0)
            {
                webRequest.Timeout = timeout;
            }

            // Chunked sending lets data be posted without knowing the content length in advance;
            // these must be set before GetRequestStream.
            webRequest.SendChunked = true;
            webRequest.Method = "POST";

            return webRequest.GetRequestStream();
        }

        /// <summary>
        /// Closes the HttpWebResponse after connection.
        /// </summary>
        public void Close()
        {
            this.Dispose();
        }

        /// <summary>
        /// Releases resources used by the <see cref="MediaStreamClient"/> class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // This object will be cleaned up by the Dispose method.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources used by the <see cref="MediaStreamClient"/> class.
        /// </summary>
        /// <param name="disposing">
        /// A value indicating whether the class is disposing.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // A response is closed; without one the request is aborted to release its
                    // connection. A stream from ConnectWriteStream is not closed here.
                    if (response != null)
                    {
                        response.Close();
                    }
                    else if (webRequest != null)
                    {
                        webRequest.Abort();
                    }
                }            
            }

            this.disposed = true;
        }
    }
}
