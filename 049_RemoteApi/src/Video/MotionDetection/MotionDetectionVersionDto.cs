using System.Runtime.Serialization;

namespace WindowsClientApi.Video.MotionDetection
{
    /// <summary>
    /// Member names differ from their values: Vmd4 is 3, not 4.
    /// </summary>
    [DataContract]
    public enum MotionDetectionVersionDto
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Legacy = 1,

        [EnumMember]
        Vmd2 = 2,

        [EnumMember]
        Vmd4 = 3,

        // The names the client's VMD pages use for the same versions (VMD1 is the legacy one).
        Vmd1 = Legacy,
        V1 = Legacy,
        V2 = Vmd2,
        V4 = Vmd4,
        VmdLegacy = Legacy
    }
}
