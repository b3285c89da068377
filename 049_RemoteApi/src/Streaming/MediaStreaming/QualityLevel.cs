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
        Original = High,

        // The older live view's names (not in the contract).
        MediumQuality = Medium,
        LowQuality = Low,
        // The older live view context menu's names for high and medium (not in the contract).
        Hd = High,
        Sd = Medium,

        // The stream the camera's own profile gives (older name Color), and the best the camera offers
        // (not in the contract).
        External = 4,
        Color = External,
        Maximum = 5
    }
}
