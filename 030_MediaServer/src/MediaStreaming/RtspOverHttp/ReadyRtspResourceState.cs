/*
 * Handles RTSP requests for a session that is set up but not streaming. SETUP checks the track id
 * in the URI and answers with transport details while staying in this state. PLAY parses the npt
 * Range header, prepares and starts the player, replies with Range and RTP-Info headers, and moves
 * to the playing state. Range values beyond the player's limits are clamped, and a start after the
 * stop yields a 457 reply.
 */
namespace MediaServer.MediaStreaming.RtspOverHttp
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;

    using Telvonex.MediaStreaming;

    using MediaServer.Rtsp;
    using MediaServer.Sdp;

    internal class ReadyRtspResourceState : RtspResourceState
    {
        public ReadyRtspResourceState(RtspResourceStateObject stateObject)
            : base(stateObject, "OPTIONS", "DESCRIBE", "GET_PARAMETER", "SETUP", "PLAY", "TEARDOWN")
        {
            this.StateObject.InactivityTimer.Start();
        }

        public override RtspResourceState Write(RtspPacket packet)
        {
            // reset the timer if the client writes a packet
            this.StateObject.InactivityTimer.Stop();
            this.StateObject.InactivityTimer.Start();
            return base.Write(packet);
        }

        /// <summary>
        /// A missing request, a URI without "trackid=" followed by a digit, or an id that is
        /// neither the video nor the audio track all get 400 Bad Request. A valid track is marked
        /// as requested through WriteSetupResponse.
        /// </summary>
        protected override RtspResourceState WriteSetup(RtspRequest request)
        {
            if (request == null)
            {
                var rtspResponse = new RtspResponse(null, "400", "Bad Request");
                this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
                return this;
            }

            // Only one digit is captured, so "trackid=12" yields track 1.
            var match = Regex.Match(request.RequestUri.ToString(), @"trackid=(?<TrackID>\d{1})", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                var rtspResponse = new RtspResponse(request, "400", "Bad Request");
                this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
                return this;
            }

            var trackId = Convert.ToInt32(match.Groups["TrackID"].Value, CultureInfo.InvariantCulture);
            if (trackId != SdpDescriptionBuilder.TrackIdVideo && trackId != SdpDescriptionBuilder.TrackIdAudio)
            {
                var rtspResponse = new RtspResponse(request, "400", "Bad Request");
                this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
                return this;
            }

            this.WriteSetupResponse(request, trackId);
            return this;
        }

        /// <summary>
        /// Order matters here. The player is prepared before its StartTime and StopTime are read
        /// for the Range header, and the reply is written before Start is called; for the live
        /// player both go into the same buffer, so the reply is queued ahead of the media. An
        /// ArgumentOutOfRangeException, which GetPlayTimeRange throws for a start after the stop,
        /// becomes 457 Invalid Range and keeps this state.
        /// </summary>
        protected override RtspResourceState WritePlay(RtspRequest request)
        {
            try
            {
                double? startTime, stopTime;
                GetPlayTimeRange(request, this.StateObject.MediaFrameStreamPlayer.MaxStopTime, out startTime, out stopTime);

                var rtspResponse = RtspResponse.CreateOkResponse(request);
                this.StateObject.MediaFrameStreamPlayer.PreparePlay(startTime, stopTime);
                // For example, a StartTime of 12.3456 gives "12.346-". A StopTime of 0 or below,
                // as the live player sets, leaves the range open.
                var rangeHeader = string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0:0.###}-", this.StateObject.MediaFrameStreamPlayer.StartTime);
                if (this.StateObject.MediaFrameStreamPlayer.StopTime > 0)
                {
                    rangeHeader =
                        rangeHeader +
                        string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0:0.###}", this.StateObject.MediaFrameStreamPlayer.StopTime);
                }

                rtspResponse.Headers.Range = "npt=" + rangeHeader;
                rtspResponse.Headers.Add("RTP-Info", this.BuildRtpInfo(this.StateObject.MediaFrameStreamPlayer.StartTime, request));
                this.SetPull(request);
                this.SetSpeed(request);
                this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
                this.StateObject.MediaFrameStreamPlayer.Start();
                this.StateObject.MediaFrameStreamPlayer.IsPaused = false;

                return new PlayingRtspResourceState(this.StateObject);
            }
            catch (ArgumentOutOfRangeException)
            {
                var rtspResponse = new RtspResponse(request, "457", "Invalid Range");
                this.StateObject.MediaFrameStreamPlayer.Write(rtspResponse);
                return this;
            }
        }

        /// <summary>
        /// The URI query parameter pull counts as true for "true" or "1" in any letter case, and as
        /// false when it is absent or has any other value.
        /// </summary>
        private void SetPull(RtspRequest request)
        {
            var pull = request.RequestUri.QueryParam("pull", "false").ToUpperInvariant();

            this.StateObject.MediaFrameStreamPlayer.Pull = pull == "TRUE" || pull == "1";
        }

        /// <summary>
        /// A missing or unparsable Speed header leaves the player's current speed unchanged.
        /// </summary>
        private void SetSpeed(RtspRequest request)
        {
            string speedHeader;
            double speed;
            if (request.Headers.TryGetValue("speed", out speedHeader) && double.TryParse(speedHeader, NumberStyles.Number, CultureInfo.InvariantCulture, out speed))
            {
                this.StateObject.MediaFrameStreamPlayer.Speed = speed;
            }
        }

        /// <summary>
        /// Builds the RTP-Info value, e.g. "url=&lt;uri&gt;trackid=&lt;video
        /// id&gt;;seq=..;rtptime=..", adding "?videocodec=jpeg" for MJPEG. An audio entry follows
        /// after a comma only when the client set up the audio track and the player grants audio
        /// access. Sequence numbers and RTP times come from the player, taken at the PLAY start
        /// time with each track's clock rate.
        /// </summary>
        private string BuildRtpInfo(double timeInSec, RtspRequest request)
        {
            var builder = new StringBuilder();
            builder.AppendFormat(CultureInfo.CurrentCulture, "url={0}trackid={1}", request.RequestUri, SdpDescriptionBuilder.TrackIdVideo.ToString(CultureInfo.InvariantCulture));

            switch (this.StateObject.VideoEncoding)
            {
                case VideoEncoding.MJPEG:
                    builder.Append("?videocodec=jpeg");
                    break;

                case VideoEncoding.RGB24:
                    break;

                case VideoEncoding.YUY2:
                    break;

                case VideoEncoding.H264:
                case VideoEncoding.H265:
                    break;
            }

            builder.AppendFormat(CultureInfo.CurrentCulture, ";seq={0}", this.StateObject.MediaFrameStreamPlayer.NextSequenceNumber(MajorFormat.Video));
            builder.AppendFormat(CultureInfo.CurrentCulture, ";rtptime={0}", this.StateObject.MediaFrameStreamPlayer.GetTimestampOfFirstMediaPacket(timeInSec, (int)this.StateObject.MediaFrameStreamPlayer.VideoFrequency));

            if (this.StateObject.AudioRequested && this.StateObject.MediaFrameStreamPlayer.HasAudioAccess)
            {
                // Don't append "?audiocodec=pcm-mulaw" since it isn't necessary.
                builder.AppendFormat(CultureInfo.CurrentCulture, ", url={0}trackid={1}", request.RequestUri, SdpDescriptionBuilder.TrackIdAudio.ToString(CultureInfo.InvariantCulture));
                builder.AppendFormat(CultureInfo.CurrentCulture, ";seq={0}", this.StateObject.MediaFrameStreamPlayer.NextSequenceNumber(MajorFormat.Audio));
                builder.AppendFormat(CultureInfo.CurrentCulture, ";rtptime={0}", this.StateObject.MediaFrameStreamPlayer.GetTimestampOfFirstMediaPacket(timeInSec, (int)this.StateObject.MediaFrameStreamPlayer.AudioSampleFrequency));
            }

            return builder.ToString();
        }
        
        /// <summary>
        /// Yields nulls when the Range header has no start value, leaving the choice of range to
        /// the player. Otherwise start defaults to 0 and stop to maxStopTimeSec, "now" keeps those
        /// defaults, and given numbers are clamped. With maxStopTimeSec 60, "npt=90-" gives start
        /// 60 and stop 60, "npt=10-20" gives 10 and 20, and "npt=30-5" throws.
        /// </summary>
        private static void GetPlayTimeRange(RtspRequest request, double maxStopTimeSec, out double? startTimeSec, out double? stopTimeSec)
        {
            string startTime;
            string stopTime;
            ExtractStartAndStopTime(request, out startTime, out stopTime);

            if (startTime.Length == 0)
            {
                startTimeSec = null;
                stopTimeSec = null;
                return;
            }

            // startTime and stopTime are both within the range of the stream
            // If they are both equal to maxStopTimeSec, then we are at a live stream
            var storedStopTimeSec = maxStopTimeSec;
            var storedStartTimeSec = (double)0;

            if (startTime.Length > 0 && !string.Equals(startTime, "Now", StringComparison.OrdinalIgnoreCase) /*RealPlayer sends 'Now'*/)
            {
                // The cap is maxStopTimeSec but never less than 0, so a negative maxStopTimeSec
                // caps the start at 0.
                storedStartTimeSec = Math.Min(Math.Max(0, maxStopTimeSec), Convert.ToDouble(startTime, CultureInfo.InvariantCulture.NumberFormat));
            }

            if (stopTime.Length > 0 && !string.Equals(stopTime, "Now", StringComparison.OrdinalIgnoreCase) /*RealPlayer sends 'now' when pausing*/)
            {
                // Stop is only capped from above; it is not raised to the start time.
                storedStopTimeSec = Math.Min(maxStopTimeSec, Convert.ToDouble(stopTime, CultureInfo.InvariantCulture.NumberFormat));
            }

            // A stop of 0 or less never triggers the exception, whatever the start.
            if (storedStartTimeSec > storedStopTimeSec && storedStopTimeSec > 0)
            {
                // start time is larger then stop time (stop time == 0 means that the file isn't finished writing, and we are live playing right now).
                throw new ArgumentOutOfRangeException("startTimeSec");
            }

            startTimeSec = storedStartTimeSec;
            stopTimeSec = storedStopTimeSec;
        }

        /// <summary>
        /// The first pattern accepts an empty stop, so "npt=5-" gives start "5" and stop "". When
        /// no "npt=start-" form is present, both values come back empty.
        /// </summary>
        private static void ExtractStartAndStopTime(RtspRequest request, out string startTime, out string stopTime)
        {
            var startStopMatch = Regex.Match(request.Headers.Range, @"npt=(?<start>[\d]*[.]?[\d]*|now)-(?<stop>[\d]*[.]?[\d]*|now)", RegexOptions.IgnoreCase);
            if (startStopMatch.Success)
            {
                startTime = startStopMatch.Groups["start"].Value;
                stopTime = startStopMatch.Groups["stop"].Value;
            }
            else
            {
                stopTime = string.Empty;
                var startOnlyMatch = Regex.Match(request.Headers.Range, @"npt=(?<start>[\d]*[.]?[\d]*|now)-", RegexOptions.IgnoreCase);
                startTime = startOnlyMatch.Success ? startOnlyMatch.Groups["start"].Value : string.Empty;
            }
        }
    }
}
