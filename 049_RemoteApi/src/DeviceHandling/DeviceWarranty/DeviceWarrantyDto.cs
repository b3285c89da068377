namespace WindowsClientApi.DeviceHandling.DeviceWarranty
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The warranty of a device as the server has it stored.
    /// </summary>
    [DataContract]
    public class DeviceWarrantyDto
    {
        [DataMember] public DateTime? StartDate { get; set; }
        [DataMember] public DateTime? ExpireDate { get; set; }
        [DataMember] public bool ExpireDateExtended { get; set; }
        [DataMember] public DateTime? WarrantyLastSync { get; set; }
        [DataMember] public DateTime? PendingReadyTime { get; set; }
        [DataMember] public int WarrantyYears { get; set; }
        [DataMember] public bool RmaReplacement { get; set; }
        [DataMember] public bool NoInfo { get; set; }
        [DataMember] public string TelemetryServerTrackId { get; set; }
    }
}
