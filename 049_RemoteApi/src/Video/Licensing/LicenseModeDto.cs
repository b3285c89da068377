using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    /// <summary>
    /// NotSelected is 0 and is the default for a new status.
    /// </summary>
    [DataContract]
    public enum LicenseModeDto
    {
        [EnumMember]
        NotSelected = 0,

        [EnumMember]
        One,

        [EnumMember]
        Demo,

        [EnumMember]
        Licensed,

        // The modes of the older licence windows (grace period, remote and local trial).
        [EnumMember]
        Grace,

        [EnumMember]
        TrialRemote,

        [EnumMember]
        TrialLocal,

        // The names the licence windows give the same values.
        None = NotSelected,
        Undefined = NotSelected,
        Registered = Licensed,
        OneMode = One,
        DemoMode = Demo
    }
}
