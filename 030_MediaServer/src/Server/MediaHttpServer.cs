/*
 * Routes HTTP GET and POST requests to media sessions, keyed by the first path segment. A GET
 * acquires a resource from the resource server. For an RTSP-over-HTTP resource it builds a session
 * that holds the GET response and stashes it, so the matching POST can claim it within ten
 * seconds. An MJPEG resource streams straight onto the GET response. A POST claims the stashed
 * session, attaches its request and starts the tunnel. Sessions left unclaimed expire and are
 * stopped, and an unknown session id gets 410 Gone.
 */
using System;
using System.Text.RegularExpressions;
using Telvonex.Core.Logging;
using MediaServer.Http;
using MediaServer.MediaStreaming;
using MediaServer.MediaStreaming.MjpegOverHttp;
using MediaServer.MediaStreaming.RtspOverHttp;
using MediaServer.Services;

namespace MediaServer.Server
{
    /// <summary>
    /// Carries a message built by CA.Core.Text.Format.Text from a template and its arguments.
    /// GetSessionId throws it when the request path does not match the expected form.
    /// </summary>
    internal class MediaRequestException : Exception
    {
        public MediaRequestException(string message, params object[] args)
            : base(CA.Core.Text.Format.Text(message, args))
        {
        }

        public MediaRequestException(
            Exception innerException,
            string message,
            params object[] args)
            : base(CA.Core.Text.Format.Text(message, args), innerException)
        {
        }
    }

    /// <summary>
    /// Adapts an MjpegOverHttpResource to IHttpMediaSession by forwarding Start, Stop and AddOutput
    /// to it unchanged.
    /// </summary>
    public class MjpegOverHttpSession : IHttpMediaSession
    {
        private readonly MjpegOverHttpResource resource;

        public MjpegOverHttpSession(MjpegOverHttpResource resource)
        {
            this.resource = resource;
        }

        public void Start()
        {
            resource.Start();
        }

        public void Stop()
        {
            resource.Stop();
        }

        public void AddOutput(HttpOutboundResponse response)
        {
            resource.AddOutput(response);
        }
    }

    public class MediaHttpServer : IDisposable
    {
        /// <summary>
        /// Time-to-live of mediaSessions: a session stashed by a GET must be claimed by its POST
        /// within this many seconds, or the expiry handler stops it.
        /// </summary>
        private const int TimeForPostRequestToArriveAfterGetRequestInSecs = 10;
        private readonly IMediaRequestServer resourceServer;
        private bool disposed = false;
        private readonly ExpiringItemStash<string, IHttpMediaSession> mediaSessions = new ExpiringItemStash<string, IHttpMediaSession>(TimeSpan.FromSeconds(TimeForPostRequestToArriveAfterGetRequestInSecs));
        /// <summary>
        /// Serializes calls on resourceServer and mediaSessions across concurrent request handlers.
        /// </summary>
        private readonly object synchObject = new object();

        public MediaHttpServer(IMediaRequestServer resourceServer)
        {
            this.resourceServer = resourceServer;
            // Without this handler, sessions whose POST never arrives would expire from the stash
            // without being stopped.
            mediaSessions.ItemExpired += MediaSessionsItemExpired;
        }

        public void HandleRequest(HttpIncomingRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The comparison is exact and case-sensitive. Any other method, including a lowercase
            // "get" or a HEAD, throws ArgumentException.
            if (request.Method == "GET")
            {
                HandleGetRequest(request);
            }
            else if (request.Method == "POST")
            {
                HandlePostRequest(request);
            }
            else
            {
                throw new ArgumentException("Invalid method", "request");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    mediaSessions.Dispose();
                }
            }
            // The flag is set on every call, so later Dispose calls skip the stash disposal.
            disposed = true;
        }

        private static void MediaSessionsItemExpired(object sender, ExpirationEventArgs<IHttpMediaSession> e)
        {
            // For an RtspOverHttpSession still waiting for its POST, Stop closes the held GET
            // response and stops the resource.
            e.ExpiredItem.Stop();
        }

        private void HandleGetRequest(HttpIncomingRequest request)
        {
            var sessionId = GetSessionId(request);
            IMediaResource mediaResource;
            bool mediaSessionExist;
            lock (synchObject)
            {
                mediaSessionExist = resourceServer.TryAcquireResource(sessionId, out mediaResource);
            }

            if (!mediaSessionExist)
            {
                Log.Info("HandleGetRequest - Session not found: {0}", sessionId);
                var response = request.GetResponse();
                // 410 Gone tells the client that no resource is available under this session id.
                response.StatusCode = "410";  
                response.StatusPhrase = "Gone";
                response.Write();
                request.Close();
                return;
            }

            // This is either RTSP or MJPEG
            if (mediaResource is RtspOverHttpResource)
            {
                Log.Info("HandleGetRequest - RtspOverHttp Session: {0}", sessionId);
                var rtspOverHttpSession = new RtspOverHttpSession(mediaResource as RtspOverHttpResource);
                var response = request.GetResponse();

                // The x-sessioncookie value is what AddPostRequest later compares against the
                // POST's header to pair the two connections. A GET without it gets 400.
                if (request.Headers.Contains("x-sessioncookie"))
                {
                    rtspOverHttpSession.AddGetResponse(response, request.Headers["x-sessioncookie"].Value);

                    lock (synchObject)
                    {
                        // The session is stashed under the path's id and is not started yet; it
                        // starts only once the POST arrives.
                        mediaSessions.Add(sessionId, rtspOverHttpSession);
                    }

                    response.StatusCode = "200";
                    response.StatusPhrase = "OK";
                    response.Headers.Add("Content-Type", "application/x-rtsp-tunnelled");
                    response.Write();
                    request.Close();
                }
                else
                {
                    Log.Warn("HandleGetRequest - 'x-sessioncookie' is not in the RTSP header.");
                    response.StatusCode = "400";
                    response.StatusPhrase = "Bad Request";
                    response.Write();
                    request.Close();
                }
            }
            else if (mediaResource is MjpegOverHttpResource)
            {
                Log.Info("HandleGetRequest - MjpegOverHttp Session: {0}", sessionId);
                var mjpegOverHttpSession = new MjpegOverHttpSession(mediaResource as MjpegOverHttpResource);
                var response = request.GetResponse();

                response.StatusCode = "200";
                response.StatusPhrase = "OK";

                // MJPEG needs no second connection, so the output is attached and streaming starts
                // right away on this GET response.
                mjpegOverHttpSession.AddOutput(response);
                mjpegOverHttpSession.Start();
            }
            else
            {
                throw new ArgumentException("Invalid resource type");
            }
        }

        private void HandlePostRequest(HttpIncomingRequest request)
        {
            var sessionId = GetSessionId(request);

            IHttpMediaSession activeMediaSession;
            bool mediaSessionFound;
            lock (synchObject)
            {
                // The POST must use the same path id as its GET to find the stashed session.
                mediaSessionFound = mediaSessions.TryPopValue(sessionId, out activeMediaSession);
            }

            if (!mediaSessionFound)
            {
                Log.Info("HandlePostRequest - Seession not found: {0}", sessionId);
                Log.Info("HandlePostRequest: No Session found");
                var response = request.GetResponse();
                response.StatusCode = "410"; // Full Response: 410 Gone
                response.StatusPhrase = "Gone";
                response.Write();
                request.Close();
                return;
            }

            if (activeMediaSession is RtspOverHttpSession)
            {
                Log.Info("HandlePostRequest - RtspOverHttp Session: {0}", sessionId);
                RtspOverHttpSession rtspOverHttpSession = activeMediaSession as RtspOverHttpSession;
                // AddPostRequest checks the state, the POST method and the cookie, and throws on
                // any mismatch before Start launches the pump threads.
                rtspOverHttpSession.AddPostRequest(request);
                rtspOverHttpSession.Start();
            }
            else if (activeMediaSession is MjpegOverHttpSession)
            {
                Log.Info("HandlePostRequest - MjpegOverHttp Session: {0}", sessionId);
                var response = request.GetResponse();
                // 405 Method Not Allowed, since an MJPEG session has no client-to-server channel
                // to accept a POST into.
                response.StatusCode = "405"; // Full Response: 405 Method Not Allowed
                response.StatusPhrase = "Method Not Allowed";
                response.Write();
                request.Close();
            } 
            else
            {
                throw new ArgumentException("Invalid resource type");
            }
        }

        private static string GetSessionId(HttpIncomingRequest request)
        {
            // The id is the text after the leading slash, up to the next "/" or "?". For example,
            // "/abc12/x?y=1" gives "abc12" and "/" gives an empty id. A path without a leading
            // slash fails the match.
            var match = Regex.Match(request.Path, "^/(?<SessionId>[^/?]*)");
            if (!match.Success)
            {
                throw new MediaRequestException("Request path format invalid");
            }

            return match.Groups["SessionId"].Value;
        }
    }
}
