using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    /// <summary>
    /// Explicit values keep the wire and integer meaning fixed if members are reordered.
    /// </summary>
    [DataContract]
    public enum ImplicitLicenseTypeDto
    {
        [EnumMember]
        NvrHardwareLicense = 0,

        [EnumMember]
        DeveloperLicense = 1,
        // The names the licence windows give the same values.
        NvrLicense = NvrHardwareLicense
    }
}
