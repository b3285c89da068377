using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MediaServer.Rtsp;
using MediaServer.Sdp;
using Telvonex.MediaStreaming;

namespace MediaServer.MediaStreaming.RtspOverHttp
{
    /// <summary>
    /// Resource state when buffering rtptransport for init 
    /// </summary>
    internal class InitRtspResourceState : RtspResourceState
    {
        /// <summary>
        /// SETUP and TEARDOWN are overridden here; the other listed methods are handled by the base
        /// state.
        /// </summary>
        public InitRtspResourceState(RtspResourceStateObject stateObject)
            : base(stateObject, "OPTIONS", "DESCRIBE", "GET_PARAMETER", "SETUP", "TEARDOWN")
        {
            // Stops the inactivity timer immediately so inactivity timeout is not triggered between creation and RTSP setup.
            if (StateObject.InactivityTimer != null)
            {
                StateObject.InactivityTimer.Stop();
            }
        }

        /// <summary>
        /// Handles a SETUP request.<br/>
        /// Validates the track id, initializes the session and writes the setup response.
        /// </summary>
        /// <param name="request">The request to write.</param>
        protected override RtspResourceState WriteSetup(RtspRequest request)
        {
            if (request == null)
            {
                StateObject.MediaFrameStreamPlayer.Write(new RtspResponse(request, "400", "Bad Request"));
                return this;
            }        
            
            // Only a single digit after "trackid=" is captured, so "trackid=12" yields track 1;
            // the match is case-insensitive and may sit anywhere in the URI.
            Match match = Regex.Match(request.RequestUri.ToString(), @"trackid=(?<TrackID>\d{1})", RegexOptions.IgnoreCase);            
            if (match.Success == false)
            {
                StateObject.MediaFrameStreamPlayer.Write(new RtspResponse(request, "400", "Bad Request"));
                return this;
            }            
            
            // The group holds exactly one decimal digit, so the conversion cannot fail or
            // overflow.
            int trackId = Convert.ToInt32(match.Groups["TrackID"].Value, CultureInfo.InvariantCulture);

            // Any digit that is neither the SDP video nor the SDP audio track id is refused before
            // a session is created.
            if (trackId != SdpDescriptionBuilder.TrackIdVideo && trackId != SdpDescriptionBuilder.TrackIdAudio)
            {
                StateObject.MediaFrameStreamPlayer.Write(new RtspResponse(request, "400", "Bad Request"));
                return this;
            }            
            
            // The session is initialized before the response is written, so the response can carry
            // the session state; only a successful SETUP moves to the ready state.
            StateObject.InitializeSession();
            WriteSetupResponse(request, trackId);            
            return new ReadyRtspResourceState(StateObject);
        }

        /// <summary>
        /// Handles a TEARDOWN request.<br/>
        /// An OK response is sent back and the state is kept.
        /// </summary>
        /// <param name="request">The request to write.</param>
        protected override RtspResourceState WriteTeardown(RtspRequest request)
        {
            // Send OK response
            RtspResponse response = RtspResponse.CreateOkResponse(request);
            // TEARDOWN before SETUP has no session to end, so it only acknowledges and stays in
            // this state.
            this.StateObject.MediaFrameStreamPlayer.Write(response);
            return this;
        }
    }
}
