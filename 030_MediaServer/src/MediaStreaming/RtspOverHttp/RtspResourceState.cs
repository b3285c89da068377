/*
 * Base of the RTSP-over-HTTP session state machine. Write dispatches each RTSP request to a
 * per-method handler and returns the state that should handle the next packet, either itself or a
 * new state. Replies are not returned; each handler writes them through
 * MediaFrameStreamPlayer.Write. Subclasses override the handlers for the methods they accept. The
 * defaults answer OPTIONS, DESCRIBE, GET_PARAMETER and TEARDOWN and reject SETUP, PLAY and PAUSE
 * with a method-not-valid reply.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    using System.Globalization;
    using System.Text;

    using AcsCore.VapixMediaStreaming;
    using Telvonex.Core.Logging;
    using MediaServer.Rtsp;
    using MediaServer.Sdp;

    /// <summary>
    /// Base class for a current running rtsp over http resource states.  
    /// </summary>
    internal abstract class RtspResourceState
    {
        /// <summary>
        /// allowedMethods only fills the Allow header of method-not-valid replies; it does not
        /// restrict dispatch in Write.
        /// </summary>
        protected RtspResourceState(RtspResourceStateObject resourceStateObject, params string[] allowedMethods)
        {
            this.StateObject = resourceStateObject;
            this.AllowedMethods = allowedMethods;
        }

        protected RtspResourceStateObject StateObject { get; private set; }

        protected string[] AllowedMethods { get; private set; }

        /// <summary>
        /// Packets that are not requests are ignored and keep the current state. A request with a
        /// non-empty Require header is refused as unsupported before its method is looked at, and
        /// an unknown method gets a method-not-valid reply.
        /// </summary>
        public virtual RtspResourceState Write(RtspPacket packet)
        {
            var request = packet as RtspRequest;
            if (request != null)
            {
                if (request.Headers.Require.Length > 0)
                {
                    return this.WriteNotSupported(request);
                }

                Log.Debug("Rtsp command {0} received", request.Method);

                switch (request.Method)
                {
                    case "OPTIONS":
                        return this.WriteOptions(request);
                    case "DESCRIBE":
                        return this.WriteDescribe(request);
                    case "GET_PARAMETER":
                        return this.WriteGetParameter(request);
                    case "SETUP":
                        return this.WriteSetup(request);
                    case "PLAY":
                        return this.WritePlay(request);
                    case "PAUSE":
                        return this.WritePause(request);
                    case "TEARDOWN":
                        return this.WriteTeardown(request);

                    default:
                        {
                            return this.WriteMethodNotAllowedInThisState(request);
                        }
                }
            }

            return this;
        }

        /// <summary>
        /// The Public list is fixed and does not depend on the current state.
        /// </summary>
        protected virtual RtspResourceState WriteOptions(RtspRequest request)
        {
            var response = RtspResponse.CreateOkResponse(request);
            response.Headers.Add("Public", "DESCRIBE, GET_PARAMETER, PAUSE, PLAY, SETUP, TEARDOWN");
            this.StateObject.MediaFrameStreamPlayer.Write(response);
            return this;
        }

        /// <summary>
        /// The request URI host is passed as the server address for the SDP. A null description
        /// from the player becomes 501 Not Implemented; otherwise the SDP is sent with its
        /// Content-Base set to the request URI.
        /// </summary>
        protected virtual RtspResourceState WriteDescribe(RtspRequest request)
        {
            var sessionDescription = this.StateObject.MediaFrameStreamPlayer.GetSdpData(request.RequestUri.Host);

            RtspResponse rtspResponse;
            if (sessionDescription == null)
            {
                rtspResponse = new RtspResponse(request, "501", "Not Implemented");
            }
            else
            {
                rtspResponse = RtspResponse.CreateOkResponse(request);
                rtspResponse.Headers.ContentType = "application/sdp";
                rtspResponse.Headers.ContentBase = request.RequestUri.ToString();
                rtspResponse.SdpData = sessionDescription;
            }

            this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);

            return this;
        }

        protected virtual RtspResourceState WriteGetParameter(RtspRequest request)
        {
            var rtspResponse = new RtspResponse(request, "501", "Not Implemented");
            this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
            return this;
        }

        protected virtual RtspResourceState WriteSetup(RtspRequest request)
        {
            return this.WriteMethodNotAllowedInThisState(request);
        }

        protected virtual RtspResourceState WritePlay(RtspRequest request)
        {
            return this.WriteMethodNotAllowedInThisState(request);
        }

        protected virtual RtspResourceState WritePause(RtspRequest request)
        {
            return this.WriteMethodNotAllowedInThisState(request);
        }

        /// <summary>
        /// Stops the player and the inactivity timer before replying, and returns the initial state
        /// to handle any further requests.
        /// </summary>
        protected virtual RtspResourceState WriteTeardown(RtspRequest request)
        {
            this.StateObject.MediaFrameStreamPlayer.Stop();
            this.StateObject.InactivityTimer.Stop();
            var rtspResponse = RtspResponse.CreateOkResponse(request);
            this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
            return new InitRtspResourceState(this.StateObject);
        }

        /// <summary>
        /// The Allow header lists the constructor's methods in order, e.g. "OPTIONS, DESCRIBE,
        /// GET_PARAMETER, PLAY, PAUSE, TEARDOWN" in the playing state. It is left out when the list
        /// is empty.
        /// </summary>
        protected virtual RtspResourceState WriteMethodNotAllowedInThisState(RtspRequest request)
        {
            var response = RtspResponse.CreateMethodNotValidInThisStateResponse(request);

            if (this.AllowedMethods.Length > 0)
            {
                var methodBuilder = new StringBuilder();
                methodBuilder.Append(this.AllowedMethods[0]);

                for (var i = 1; i < this.AllowedMethods.Length; i++)
                {
                    methodBuilder.AppendFormat(CultureInfo.CurrentCulture, ", {0}", this.AllowedMethods[i]);
                }

                response.Headers.Allow = methodBuilder.ToString();
            }

            this.StateObject.MediaFrameStreamPlayer.Write(response);
            return this;
        }

        /// <summary>
        /// Any track id other than video is treated as audio, so callers must check it first. Video
        /// uses interleaved channels 0-1 and audio uses 2-3. The Session header echoes the client's
        /// session id when it sent one and otherwise uses the generated id, e.g. "123;timeout=60"
        /// for a 60 second timeout. The ssrc is the RtpSsrc set by InitializeSession.
        /// </summary>
        protected void WriteSetupResponse(RtspRequest request, int trackId)
        {
            int interleavedBase;
            if (trackId == SdpDescriptionBuilder.TrackIdVideo)
            {
                interleavedBase = 0;
                this.StateObject.VideoRequested = true;
            }
            else
            {
                interleavedBase = 2;
                this.StateObject.AudioRequested = true;
            }

            var setupResponse = RtspResponse.CreateOkResponse(request);
            setupResponse.Headers.Session = request.Headers.Session.Length == 0
                   ? string.Format(CultureInfo.InvariantCulture, "{0};timeout={1}", this.StateObject.SessionId, this.StateObject.SessionInactivityTimeoutInSeconds)
                   : string.Format(CultureInfo.InvariantCulture, "{0};timeout={1}", request.Headers.Session, this.StateObject.SessionInactivityTimeoutInSeconds);
            setupResponse.Headers.Transport = string.Format(CultureInfo.InvariantCulture, "RTP/AVP/TCP;unicast;interleaved={0}-{1};ssrc={2};mode=\"PLAY\"", interleavedBase, interleavedBase + 1, this.StateObject.RtpSsrc);

            this.StateObject.MediaFrameStreamPlayer.Write(setupResponse);
        }

        /// <summary>
        /// The Unsupported header echoes the client's Require value, so the client learns which
        /// option was refused.
        /// </summary>
        private RtspResourceState WriteNotSupported(RtspRequest request)
        {
            var rtspResponse = RtspResponse.CreateOptionNotSupported(request);
            rtspResponse.Headers.Add("Unsupported", request.Headers.Require);
            this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
            return this;
        }
    }
}
