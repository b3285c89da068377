using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Cameras;

namespace WindowsClientApi.Streaming.MediaStreaming.Obsolete
{
    /// <summary>
    /// Holds information about a media source profile.
    /// </summary>
    [DataContract]
    public class MediaProfileDtoObsolete : DBDto
    {
        /// <summary>
        /// Initializes a new instance of the MediaProfileDto class.
        /// </summary>
        /// <param name="id">Id of this object.</param>
        /// <param name="version">Version of this object.</param>
        /// <param name="camera">The camera that this media profile is associated with.</param>
        /// <param name="videoFormat">The video format to use.</param>
        /// <param name="audioFormat">The audio format to use.</param>
        /// <param name="targetFrameRate">The target frame rate to use.</param>
        /// <param name="videoResolution">The video resolution to use.</param>
        /// <param name="videoCompression">The video compression factor in percentage between 0 and 100 where 0 is
        /// the maximum compression.</param>
        /// <param name="isDefaultRecordingConfiguration">True to indicate that this profile is the default recording configuration.</param>
        public MediaProfileDtoObsolete(int? id, int? version, CameraConfigDto camera, VideoFormatDto? videoFormat, AudioFormatDto? audioFormat, double? targetFrameRate, string videoResolution, int? videoCompression, bool isDefaultRecordingConfiguration)
            : base(id, version)
        {
            // Values are stored as given, without validation. A videoCompression outside 0 to 100
            // and any videoResolution string are accepted.
            Camera = camera;
            // Video and audio formats are nullable, so a profile may leave either unset.
            VideoFormat = videoFormat;
            AudioFormat = audioFormat;
            // A double, so fractional frame rates can be stored. Null means no rate was given.
            TargetFrameRate = targetFrameRate;
            // Stored as raw text. No parsing or check against the named formats happens here.
            VideoResolution = videoResolution;
            // Per the remarks, 0 is the most compression and 100 the least, so 80 keeps more
            // quality than 20.
            VideoCompression = videoCompression;
            // Set per instance; this class does not coordinate the flag across profiles.
            IsDefaultRecordingConfiguration = isDefaultRecordingConfiguration;
        }

        /// <summary>
        /// Gets the camera that this media profile is associated with.
        /// </summary>
        [DataMember]
        public CameraConfigDto Camera { get; set; }

        /// <summary>
        /// Gets or sets the video format to use.
        /// </summary>
        [DataMember]
        public VideoFormatDto? VideoFormat { get; set; }

        /// <summary>
        /// Gets or sets the audio format to use.
        /// </summary>
        [DataMember]
        public AudioFormatDto? AudioFormat { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the target framerate.
        /// </summary>
        [DataMember]
        public double? TargetFrameRate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the target video resolution.
        /// </summary>
        /// <remarks>
        /// This information is available in the camera's configuration. If <see cref="VideoResolution" /> is not specified the target
        /// video resolution will be the normal video resolution 640x480. The value is a string that can represent
        /// 4CIF, CIF, QCIF and QQCIF. The string 640x480 is also legal.
        /// </remarks>
        [DataMember]
        public string VideoResolution { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the target video compression (wavelet quality).
        /// </summary>
        /// <remarks>
        /// Lower numbers corresponds to more compression and hence lower quality. </remarks>
        [DataMember]
        public int? VideoCompression { get; set; }

        /// <summary>
        /// Gets or sets a value indicating that this profile is the default recording configuration.
        /// </summary>
        [DataMember]
        public bool IsDefaultRecordingConfiguration { get; set; }
    }
}
