using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LogHandling.Dtos
{
    /// <summary>
    /// Category a log entry is filed under; sent by name.
    /// </summary>
    [DataContract]
    public enum LogCategoryType
    {
        [EnumMember]
        Action,

        [EnumMember]
        Camera,

        [EnumMember]
        Configuration,

        [EnumMember]
        Error,

        [EnumMember]
        Info,

        [EnumMember]
        Recording,

        [EnumMember]
        Recordings,

        [EnumMember]
        Security,

        [EnumMember]
        Unknown,
    }
}
