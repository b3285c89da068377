/*
 * HTTP content whose body is written by a caller-supplied delegate directly into the output stream
 * when HttpClient serializes the content. The length is reported as unknown, so no length is
 * computed in advance.
 */
using Telvonex.Core.Logging;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Sends a stream to a HTTPClient
    /// </summary>
    public class PushStreamContent : HttpContent
    {
        private readonly Func<Stream, Task> serializeToStreamAsync;
        
        public PushStreamContent(Func<Stream, Task> serializeToStreamAsync)
        {
            this.serializeToStreamAsync = serializeToStreamAsync;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            Log.Debug("Begin serialize to stream");
            try
            {
                await serializeToStreamAsync(stream);
            }
            catch (OperationCanceledException)
            {
                // Cancellation ends the body without failing the send: it is logged and not
                // rethrown, unlike other non-fatal exceptions.
                Log.Debug("Stream task canceled");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Debug(e);
                throw;
            }
            finally
            {
                Log.Debug("Ended serialize to stream");
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = -1;
            return false;
        }
    }
}
