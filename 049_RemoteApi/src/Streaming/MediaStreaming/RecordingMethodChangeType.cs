using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// How the camera's continuous recording changes with an average bitrate update.
    /// </summary>
    [DataContract]
    public enum RecordingMethodChangeType
    {
        /// <summary>Continuous recording was off and is turned on.</summary>
        [EnumMember]
        Enabled,
        /// <summary>Continuous recording was on and is turned off.</summary>
        [EnumMember]
        Disabled,
        /// <summary>Continuous recording stays on.</summary>
        [EnumMember]
        WasEnabled,
        /// <summary>Continuous recording stays off.</summary>
        [EnumMember]
        WasDisabled,
        /// <summary>The camera records continuously (set when a camera is added).</summary>
        [EnumMember]
        Continuous
    }
}
