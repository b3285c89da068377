/*
 * Builds the SDP model that describes a stream to a client: one session-level description plus one
 * media description per video or audio track. Callers pass the server address and duration for the
 * session part, then the video or audio information for each media part. The media builders pick
 * an RTP payload number, add a control attribute naming the track id, and add codec-specific
 * rtpmap, fmtp, framesize and bandwidth entries. Format parameters come from a service resolved
 * once, when the class is first used.
 */
using System;
using System.Globalization;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Protocols.Sdp;
using CA.Core.Text;

namespace MediaServer.Sdp
{
    internal class SdpDescriptionBuilder
    {
        /// <summary>
        /// RTP clock rate written into every video rtpmap line, e.g. "96 H264/90000".
        /// </summary>
        public static int VideoFrequency = 90000;
        /// <summary>
        /// Track ids end up in the control attributes as "trackid=1" for video and "trackid=2" for
        /// audio.
        /// </summary>
        public static int TrackIdVideo = 1;
        public static int TrackIdAudio = 2;
        /// <summary>
        /// Passed to the H.264 format-parameter service together with the payload number and the
        /// video information.
        /// </summary>
        private const int H264PacketizationMode = 1;
        private static readonly ISdpFmtpService SdpFmtpService = ServiceResolver.Resolve<ISdpFmtpService>();

        public static SdpSessionDescription BuildSdpSessionDescription(string serverAddress, TimeSpan duration)
        {
            // One random number from the 1000000 to 9999999 range serves as both the session id
            // and the session version of the origin line.
            var sessionVersion = RandomPositiveNumber.Generate(1000000, 9999999).ToString(CultureInfo.InvariantCulture);

            var connectionData = new SdpConnectionData
            {
                NetworkType = NetworkType.Internet,
                AddressType = AddressType.IP4,
                ConnectionAddress = "0.0.0.0"
            };

            var sd = new SdpSessionDescription
            {
                ProtocolVersion = 0,
                Origin =
                {
                    UserName = "-",
                    SessionId = sessionVersion,
                    SessionVersion = sessionVersion,
                    NetworkType = NetworkType.Internet,
                    AddressType = AddressType.IP4,
                    UnicastAddress = serverAddress
                },
                SessionName = "Media Presentation",
                ConnectionData = connectionData
            };

            // A single time description built from the text "0 0".
            sd.AddTimeDescription(new SdpTimeDescription("0 0"));

            // TimeSpan.MaxValue marks an open-ended stream and gives "npt=0.000-". Otherwise the
            // length in seconds is rounded to three decimals with trailing zeros dropped, so
            // 12.3456 s gives "npt=0.000-12.346" and 10 s gives "npt=0.000-10".
            var rangeOfSessionInSeconds = duration == TimeSpan.MaxValue
                ? "npt=0.000-"
                : string.Format(CultureInfo.InvariantCulture, "npt=0.000-{0:0.###}", duration.TotalSeconds);
            sd.AttributeCollection.Add(new SdpValueAttributeItem("range", rangeOfSessionInSeconds));

            return sd;
        }

        public static SdpMediaDescription BuildVideoDescription(VideoInformation videoInformation)
        {
            // Computed before the switch so every branch and the final format field share it: 96
            // for H.264, H.265 and MPEG-4, and 26 for JPEG.
            var videoPayloadId = VideoPayloadId(videoInformation.VideoEncoding);

            var videoDescription = new SdpMediaDescription();
            videoDescription.MediaNameAddress.MediaType = MediaType.Video;
            // Port 0 is written into the media line, giving e.g. "m=video 0 RTP/AVP 96".
            videoDescription.MediaNameAddress.TransportPort = "0";
            videoDescription.MediaNameAddress.TransportProtocol = TransportProtocolType.RtpAvp;

            var controlAttribute = new SdpValueAttributeItem("control", "trackid=" + TrackIdVideo);

            switch (videoInformation.VideoEncoding)
            {
                case VideoEncoding.AvcVideo:
                    var rtpmapAttribute = GetH264RtpmapAttribute(videoPayloadId);

                    // Attributes are written in insertion order, so the section reads control,
                    // rtpmap, fmtp. Assigning through the lazily created Bandwidth adds the line
                    // "b=AS:50000".
                    videoDescription.AttributeCollection.Add(controlAttribute);
                    videoDescription.Bandwidth.BandwidthType = BandwidthType.AS;
                    videoDescription.Bandwidth.Bandwidth = 50000;
                    videoDescription.AttributeCollection.Add(rtpmapAttribute);

                    var h264FmtpValue = SdpFmtpService.GetH264FmtpAttributeValue(videoPayloadId, H264PacketizationMode, videoInformation);
                    AddFmtpAttribute(videoDescription.AttributeCollection, h264FmtpValue);
                    break;
                case VideoEncoding.Hevc:
                    rtpmapAttribute = GetH265RtpmapAttribute(videoPayloadId);

                    videoDescription.AttributeCollection.Add(controlAttribute);
                    videoDescription.Bandwidth.BandwidthType = BandwidthType.AS;
                    videoDescription.Bandwidth.Bandwidth = 50000;
                    videoDescription.AttributeCollection.Add(rtpmapAttribute);
                    AddFmtpAttribute(videoDescription.AttributeCollection, SdpFmtpService.GetH265FmtpAttributeValue(videoPayloadId, videoInformation));
                    break;
                case VideoEncoding.Mpeg4:
                    rtpmapAttribute = GetMpeg4RtpmapAttribute(videoPayloadId);

                    videoDescription.AttributeCollection.Add(controlAttribute);
                    videoDescription.Bandwidth.BandwidthType = BandwidthType.AS;
                    videoDescription.Bandwidth.Bandwidth = 50000;
                    videoDescription.AttributeCollection.Add(rtpmapAttribute);
                    AddFmtpAttribute(videoDescription.AttributeCollection, SdpFmtpService.GetMpeg4FmtpAttributeValue(videoPayloadId, videoInformation));
                    break;
                // JPEG gets no rtpmap or fmtp line, and Bandwidth is never touched, so no "b="
                // line appears. Its control value carries an extra codec query, and framesize
                // reads "26 width-height", e.g. "26 640-480".
                case VideoEncoding.Jpeg:
                    var framesizeValue = GetFramesize(videoPayloadId, videoInformation.Resolution);
                    var framesizeAttribute = new SdpValueAttributeItem("framesize", framesizeValue);
                    videoDescription.AttributeCollection.Add(GetJpegControlAttribute());
                    videoDescription.AttributeCollection.Add(framesizeAttribute);
                    break;
                // Unsupported encodings return null before any format is set, so callers must
                // check for null.
                default:
                    return null;
            }

            // Reached only by the supported branches; it sets the last field of the media line to
            // the payload number.
            videoDescription.MediaNameAddress.MediaFormatDescription = videoPayloadId.ToString(CultureInfo.InvariantCulture);
            return videoDescription;
        }

        public static SdpMediaDescription BuildAudioDescription(AudioInformation audioInformation)
        {
            var frequency = audioInformation.SampleFrequency;
            var bitrate = audioInformation.Bitrate;
            var controlAttribute = new SdpValueAttributeItem("control", "trackid=" + TrackIdAudio);

            var audioPayloadId = AudioPayloadId(audioInformation.AudioEncoding);

            var audioDescription = new SdpMediaDescription();
            audioDescription.MediaNameAddress.MediaType = MediaType.Audio;
            audioDescription.MediaNameAddress.TransportPort = "0";
            audioDescription.MediaNameAddress.TransportProtocol = TransportProtocolType.RtpAvp;

            switch (audioInformation.AudioEncoding)
            {
                // AAC gets "b=AS:32", the control attribute, an mpeg4-generic rtpmap with one
                // channel at the sample rate (e.g. "97 mpeg4-generic/48000/1"), and an fmtp line
                // from the service.
                case AudioEncoding.Aac:
                    audioDescription.Bandwidth.BandwidthType = BandwidthType.AS;
                    audioDescription.Bandwidth.Bandwidth = 32;
                    audioDescription.AttributeCollection.Add(controlAttribute);
                    audioDescription.AttributeCollection.Add(GetMpeg4RtpmapAttribute(audioPayloadId, frequency));
                    AddFmtpAttribute(audioDescription.AttributeCollection, SdpFmtpService.GetAacFmtpAttributeValue(audioPayloadId, audioInformation));
                    break;
                // PCM gets only the control attribute, and its payload number is 0, so the media
                // line ends in 0.
                case AudioEncoding.Pcm:
                    audioDescription.AttributeCollection.Add(controlAttribute);
                    break;
                case AudioEncoding.G726:
                    audioDescription.AttributeCollection.Add(controlAttribute);
                    // The rtpmap divides the bitrate by 1000 with integer division, so bitrate
                    // 32000 and frequency 8000 give "97 G726-32/8000".
                    audioDescription.AttributeCollection.Add(GetG726RtpmapAttribute(audioPayloadId, bitrate, frequency));
                    break;
                default:
                    return null;
            }

            audioDescription.MediaNameAddress.MediaFormatDescription = audioPayloadId.ToString(CultureInfo.InvariantCulture);
            return audioDescription;
        }

        /// <summary>
        /// Null, or an encoding without a case (PCM included), maps to 0; AAC and G.726 share 97.
        /// </summary>
        public static uint AudioPayloadId(AudioEncoding? audioEncoding)
        {
            if (!audioEncoding.HasValue)
            {
                return 0;
            }

            switch (audioEncoding.Value)
            {
                case AudioEncoding.Aac:
                    return 97;
                case AudioEncoding.G726:
                    return 97;
            }

            return 0;
        }

        /// <summary>
        /// Null or an unlisted encoding maps to 0. BuildVideoDescription then discards that result,
        /// because its switch returns null for such encodings.
        /// </summary>
        public static uint VideoPayloadId(VideoEncoding? videoEncoding)
        {
            if (!videoEncoding.HasValue)
            {
                return 0;
            }

            switch (videoEncoding.Value)
            {
                case VideoEncoding.AvcVideo:
                    return 96;
                case VideoEncoding.Hevc:
                    return 96;
                case VideoEncoding.Mpeg4:
                    return 96;
                case VideoEncoding.Jpeg:
                    return 26;
            }

            return 0;
        }

        private static void AddFmtpAttribute(SdpAttributeCollection attributeCollection, string value)
        {
            attributeCollection.Add(new SdpValueAttributeItem("fmtp", value));
        }

        private static SdpValueAttributeItem GetJpegControlAttribute()
        {
            return new SdpValueAttributeItem("control", "trackid=" + TrackIdVideo + "?videocodec=jpeg");
        }

        /// <summary>
        /// Produces "payload width-height", with a hyphen between the two dimensions.
        /// </summary>
        private static string GetFramesize(uint payloadId, Resolution resolution)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}-{2}", payloadId, resolution.Width, resolution.Height);
        }

        private static SdpValueAttributeItem GetMpeg4RtpmapAttribute(uint payloadId)
        {
            return new SdpValueAttributeItem(
                "rtpmap",
                string.Format(CultureInfo.InvariantCulture, "{0} MP4V-ES/{1}", payloadId, VideoFrequency));
        }

        /// <summary>
        /// Overload used for AAC audio: the clock rate is the sample frequency and the channel
        /// count is fixed at 1.
        /// </summary>
        private static SdpValueAttributeItem GetMpeg4RtpmapAttribute(uint payloadId, uint frequency)
        {
            return new SdpValueAttributeItem(
                "rtpmap",
                string.Format(CultureInfo.InvariantCulture, "{0} mpeg4-generic/{1}/1", payloadId, frequency));
        }

        private static SdpValueAttributeItem GetH264RtpmapAttribute(uint payloadId)
        {
            return new SdpValueAttributeItem(
                "rtpmap",
                string.Format(CultureInfo.InvariantCulture, "{0} H264/{1}", payloadId, VideoFrequency));
        }

        private static SdpValueAttributeItem GetH265RtpmapAttribute(uint payloadId)
        {
            return new SdpValueAttributeItem(
                "rtpmap",
                string.Format(CultureInfo.InvariantCulture, "{0} H265/{1}", payloadId, VideoFrequency));
        }

        private static SdpValueAttributeItem GetG726RtpmapAttribute(uint payloadId, uint bitrate, uint frequency)
        {
            return new SdpValueAttributeItem(
                "rtpmap",
                Txt.I($"{payloadId} G726-{bitrate / 1000}/{frequency}"));
        }

        /// <summary>
        /// The numeric values are the HEVC NAL unit type codes for the video, sequence and picture
        /// parameter sets.
        /// </summary>
        internal enum H265NalUnitType
        {
            Unidentified = 0,
            VideoParameterSet = 32,
            SequenceParameterSet = 33,
            PictureParameterSet = 34
        }
    }
}
