/*
 * Carries the recording settings to apply to a camera on a given server, in one of two forms. The
 * first constructor sets single values for encoding, resolution, compression, frame rate and
 * audio; the third instead sets a list of streaming profiles plus optional bitrate, audio and zip
 * settings. Each form leaves the other form's properties null, so a reader can tell the forms
 * apart by which ones are filled. The constructor taking only the server id chains to the first
 * with every value null.
 */
namespace WindowsClientApi.Video.CameraInstallation
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    using WindowsClientApi.Streaming.MediaStreaming;

    [DataContract]
    public class RecordingProfileParametersDto : Dto
    {
        /// <summary>
        /// serverId goes to the base Dto constructor; StreamingProfiles, AverageBitrate,
        /// LiveViewAudioEnabled, ZipStrength and ZipStreamProfile stay null in this form.
        /// </summary>
        public RecordingProfileParametersDto(Guid serverId, VideoEncodingDto? encoding, NumericImageResolutionDto resolution, int? compression, int? frameRate, bool? hasAudio) : base(serverId)
        {
            this.Encoding = encoding;
            this.Resolution = resolution;
            this.Compression = compression;
            this.FrameRate = frameRate;
            this.HasAudio = hasAudio;
        }

        /// <summary>
        /// No profile values: the camera keeps its own encoding, resolution, compression, frame rate and audio.
        /// </summary>
        public RecordingProfileParametersDto(Guid serverId) : this(serverId, (VideoEncodingDto?)null, null, null, null, null)
        {
        }

        /// <summary>
        /// The form the add-device wizard sends: one entry per streaming profile to create, with the
        /// recordings each is used for. Everything after the profiles may be null (camera default kept).
        /// </summary>
        public RecordingProfileParametersDto(Guid serverId, IList<StreamingProfileParametersDto> streamingProfiles, AverageBitrateParametersDto averageBitrate = null, bool? liveViewAudioEnabled = null, bool? recordingAudioEnabled = null, int? zipStrength = null, ZipStreamProfileName? zipStreamProfile = null) : base(serverId)
        {
            this.StreamingProfiles = streamingProfiles;
            this.AverageBitrate = averageBitrate;
            this.LiveViewAudioEnabled = liveViewAudioEnabled;
            // Recording audio is stored in HasAudio, the same property the first form fills, so a
            // reader checks one property for recording audio whichever constructor was used.
            this.HasAudio = recordingAudioEnabled;
            this.ZipStrength = zipStrength;
            this.ZipStreamProfile = zipStreamProfile;
        }

        [DataMember]
        public IList<StreamingProfileParametersDto> StreamingProfiles { get; private set; }

        [DataMember]
        public AverageBitrateParametersDto AverageBitrate { get; private set; }

        [DataMember]
        public bool? LiveViewAudioEnabled { get; private set; }

        [DataMember]
        public int? ZipStrength { get; private set; }

        [DataMember]
        public ZipStreamProfileName? ZipStreamProfile { get; private set; }

        [DataMember]
        public VideoEncodingDto? Encoding { get; private set; }

        [DataMember]
        public NumericImageResolutionDto Resolution { get; private set; }

        [DataMember]
        public int? Compression { get; private set; }

        [DataMember]
        public int? FrameRate { get; private set; }

        [DataMember]
        public bool? HasAudio { get; private set; }
    }
}
