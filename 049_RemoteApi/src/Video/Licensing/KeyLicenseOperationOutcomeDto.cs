using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    /// <summary>
    /// Success is 0, so an unset outcome reads as success. Add new outcomes at the end to keep
    /// existing integer values.
    /// </summary>
    [DataContract]
    public enum KeyLicenseOperationOutcomeDto
    {
        [EnumMember]
        Success = 0,

        [EnumMember]
        AlreadyRegisteredMaxTimesError,

        [EnumMember]
        InvalidLicenseError,

        [EnumMember]
        UnknownError,

        [EnumMember]
        DuplicateLicenseError,

        [EnumMember]
        InvalidLicenseModeError,

        [EnumMember]
        WebServerError,

        [EnumMember]
        UserPrivilegesError,

        [EnumMember]
        Canceled,

        // The outcome the older registration form handles (a serial number the server refuses).
        [EnumMember]
        SerialNumberNotAccepted,
        // The names the licence windows give the same values.
        Ok = Success,
        UserCanceled = Canceled,
        UserCancelled = Canceled,
        Failed = UnknownError,
        LicenseRegisteredMaxTimes = AlreadyRegisteredMaxTimesError,
        InvalidLicense = InvalidLicenseError,
        DuplicateLicense = DuplicateLicenseError,
        InvalidLicenseMode = InvalidLicenseModeError,
        InvalidUserPrivileges = UserPrivilegesError
    }
}
