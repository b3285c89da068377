namespace WindowsClientApi.Video.CameraInstallation
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    using WindowsClientApi.Streaming.MediaStreaming;

    [DataContract]
    public class RecordingProfileParametersDto : Dto
    {
        /// <summary>
        /// Every parameter after the server id is nullable, so a profile can leave encoding,
        /// compression, frame rate or audio unspecified. The server id goes to the base.
        /// </summary>
        public RecordingProfileParametersDto(Guid serverId, VideoEncodingDto? encoding, NumericImageResolutionDto resolution, int? compression, int? frameRate, bool? hasAudio) : base(serverId)
        {
            this.Encoding = encoding;
            this.Resolution = resolution;
            this.Compression = compression;
            this.FrameRate = frameRate;
            this.HasAudio = hasAudio;
        }

        [DataMember]
        public VideoEncodingDto? Encoding { get; }

        [DataMember]
        public NumericImageResolutionDto Resolution { get; }

        [DataMember]
        public int? Compression { get; }

        [DataMember]
        public int? FrameRate { get; }

        [DataMember]
        public bool? HasAudio { get; }
    }
}
