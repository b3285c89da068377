namespace WindowsClientApi.DeviceHandling.DeviceWarranty
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Life-cycle dates of a device model and the models that replace it.
    /// </summary>
    [DataContract]
    public class DeviceModelInfoDto
    {
        [DataMember] public bool PendingData { get; set; }
        [DataMember] public DateTime? EndOfLife { get; set; }
        [DataMember] public bool NoEndOfLifeData { get; set; }
        [DataMember] public DateTime? EndOfSupport { get; set; }
        [DataMember] public bool NoEndOfSupportData { get; set; }
        [DataMember] public DateTime? EndOfSoftwareSupport { get; set; }
        [DataMember] public bool NoEndOfSoftwareSupportData { get; set; }
        [DataMember] public bool NoReplacementData { get; set; }
        [DataMember] public IReadOnlyList<DeviceReplacementInfoDto> DeviceReplacementInfosDto { get; set; }
    }
}
