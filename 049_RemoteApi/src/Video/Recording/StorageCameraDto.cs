/*
 * Describes a storage camera with its name, hosting device and maintenance status. All three
 * constructors pass null as the second DBDto argument; only the four-argument one sets Name,
 * DeviceId and MaintenanceStatus.
 */
namespace WindowsClientApi.Video.Recording
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    using WindowsClientApi.DeviceHandling.Devices;

    [DataContract]
    public class StorageCameraDto : DBDto
    {
        /// <summary>
        /// Passes null for the id too; Name stays null, DeviceId zero and MaintenanceStatus its
        /// enum default.
        /// </summary>
        public StorageCameraDto()
            : base(null, null)
        {
        }

        public StorageCameraDto(int id)
            : base(id, null)
        {
        }

        public StorageCameraDto(int id, string name, int deviceId, MaintenanceStatus maintenanceStatus)
            : base(id, null)
        {
            this.Name = name;
            this.DeviceId = deviceId;
            this.MaintenanceStatus = maintenanceStatus;
        }

        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// The device which hosts the storage
        /// </summary>
        [DataMember]
        public int DeviceId { get; private set; }

        [DataMember]
        public MaintenanceStatus MaintenanceStatus { get; private set; }
    }
}
