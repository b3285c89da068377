using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// The Zipstream strength of a stream profile. The device reports Off, Low, Medium, High,
    /// Higher or Extreme; Light, Strong and Unlimited are the strengths of the newer profile pages,
    /// NotSet and Default mean the profile leaves it to the camera, Unknown that it could not be
    /// read.
    /// </summary>
    [DataContract]
    public enum ZipStreamStrength
    {
        [EnumMember] Unknown,
        [EnumMember] NotSet,
        [EnumMember] Default,
        [EnumMember] Off,
        [EnumMember] Low,
        [EnumMember] Light,
        [EnumMember] Medium,
        [EnumMember] High,
        [EnumMember] Higher,
        [EnumMember] Strong,
        [EnumMember] Extreme,
        [EnumMember] Unlimited
    }
}
