using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Stream quality level; Undefined is the default.
    /// </summary>
    [DataContract]
    public enum QualityLevel
    {
        [EnumMember]
        Undefined,

        [EnumMember]
        High,

        [EnumMember]
        Medium,

        [EnumMember]
        Low,

        // The older record action dialog's name for the best quality (not in the contract).
        Full = High,

        // The older clients' name for the unset level (not in the contract).
        Unknown = Undefined,

        // The recording method telemetry's name for the unset level (not in the contract).
        None = Undefined,

        // Values the newer client pages use.
        HighQuality = High,

        // The live view's names for the level no quality is forced at (not in the contract).
        Automatic = Undefined,
        Auto = Undefined,
        Unset = Undefined,
        // The add-device wizard's name for the best quality (not in the contract).
        Original = High
    }
}
