namespace WindowsClientApi.DeviceHandling.DeviceWarranty
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The warranty information of one device, to store in the server's database.
    /// </summary>
    [DataContract]
    public class DeviceWarrantyDatabaseUpdateDto
    {
        public DeviceWarrantyDatabaseUpdateDto(
            Guid serverId,
            int deviceId,
            DateTime? startDate,
            DateTime? expireDate,
            bool expireDateExtended,
            DateTime? warrantyLastSync,
            DateTime? pendingReadyTime,
            int warrantyYears,
            bool rmaReplacement,
            bool noInfo)
        {
            ServerId = serverId;
            DeviceId = deviceId;
            StartDate = startDate;
            ExpireDate = expireDate;
            ExpireDateExtended = expireDateExtended;
            WarrantyLastSync = warrantyLastSync;
            PendingReadyTime = pendingReadyTime;
            WarrantyYears = warrantyYears;
            RmaReplacement = rmaReplacement;
            NoInfo = noInfo;
        }

        [DataMember] public Guid ServerId { get; private set; }
        [DataMember] public int DeviceId { get; private set; }
        [DataMember] public DateTime? StartDate { get; private set; }
        [DataMember] public DateTime? ExpireDate { get; private set; }
        [DataMember] public bool ExpireDateExtended { get; private set; }
        [DataMember] public DateTime? WarrantyLastSync { get; private set; }
        [DataMember] public DateTime? PendingReadyTime { get; private set; }
        [DataMember] public int WarrantyYears { get; private set; }
        [DataMember] public bool RmaReplacement { get; private set; }
        [DataMember] public bool NoInfo { get; private set; }
    }
}
