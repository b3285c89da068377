using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LongRunning
{
    /// <summary>
    /// Key of a detail in ChildJobResultDto.Parameters; sent by name.
    /// </summary>
    [DataContract]
    public enum ChildJobResultParameterType
    {
        [EnumMember]
        Address,

        [EnumMember]
        CaCertificateIdentityInstalled,

        [EnumMember]
        CaCertificateIdentityReUsed,

        [EnumMember]
        CertificateIdentityInstalled,

        [EnumMember]
        CertificateIdentityReUsed,

        [EnumMember]
        CollectSystemReportNonIndexedFilesResult_Message,

        [EnumMember]
        DeviceAddress,

        [EnumMember]
        DeviceSerialNumber,

        [EnumMember]
        ExportedVideoFilename,

        [EnumMember]
        FailedConfigurationItems_FailedActionRuleItemsText,

        [EnumMember]
        FailedConfigurationItems_FailedParameterItemsText,

        [EnumMember]
        FailedConfigurationItems_FailedPrivacyMaskItemsText,

        [EnumMember]
        FailedConfigurationItems_FailedStreamProfileItemsText,

        [EnumMember]
        FailedConfigurationItems_FailedVmdWindowItemsText,

        [EnumMember]
        Id,

        [EnumMember]
        Item,

        [EnumMember]
        MacAddress,

        [EnumMember]
        NewAddress,
    }
}
