/*
 * Handles RTSP requests while media is streaming. Any client packet restarts the inactivity
 * countdown. PAUSE pauses the player and returns to the ready state, while SETUP or PLAY get a 501
 * reply without leaving this state.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    using MediaServer.Rtsp;
    using Telvonex.MediaStreaming;

    internal class PlayingRtspResourceState : RtspResourceState
    {
        public PlayingRtspResourceState(RtspResourceStateObject stateObject)
            : base(stateObject, "OPTIONS", "DESCRIBE", "GET_PARAMETER", "PLAY", "PAUSE", "TEARDOWN")
        {
            // Entering this state starts the inactivity countdown.
            this.StateObject.InactivityTimer.Start();
        }

        public override RtspResourceState Write(RtspPacket packet)
        {
            // reset the timer if the client writes a packet
            this.StateObject.InactivityTimer.Stop();
            // Stopping and then starting a System.Timers.Timer restarts its full interval, so the
            // session times out only after a whole timeout passes without client packets.
            this.StateObject.InactivityTimer.Start();
            return base.Write(packet);
        }

        protected override RtspResourceState WriteSetup(RtspRequest request)
        {
            var rtspResponse = new RtspResponse(request, "501", "Not Implemented");
            this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
            return this;
        }

        protected override RtspResourceState WritePlay(RtspRequest request)
        {
            var rtspResponse = new RtspResponse(request, "501", "Not Implemented");
            this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
            return this;
        }

        /// <summary>
        /// The OK reply is written after the player is paused. The next requests go to a new ready
        /// state, whose constructor starts the timer again.
        /// </summary>
        protected override RtspResourceState WritePause(RtspRequest request)
        {
            this.StateObject.MediaFrameStreamPlayer.Pause();
            var rtspResponse = RtspResponse.CreateOkResponse(request);
            this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);

            return new ReadyRtspResourceState(this.StateObject);
        }

        protected override RtspResourceState WriteTeardown(RtspRequest request)
        {
            return base.WriteTeardown(request);
        }
    }
}
