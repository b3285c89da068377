using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.Services.DeviceReporting
{
	/// <summary>
	/// Holds device status.
	/// </summary>
	[DataContract]
	public class DeviceStatusDto : Dto
	{
		/// <summary>
		/// Creates a new instance of device status
		/// </summary>
		/// <param name="networkStatus">Network status</param>
		/// <param name="maintenanceStatus">Maintainance status</param>
		public DeviceStatusDto(NetworkStatus networkStatus, MaintenanceStatus maintenanceStatus)
        {
            // Both values are fixed after construction. On deserialization the serializer writes
            // the private setters directly and does not call this constructor.
            NetworkStatus = networkStatus;
            MaintenanceStatus = maintenanceStatus;
        }

        /// <summary>
		/// Gets the network status.
		/// </summary>
		[DataMember]
		public NetworkStatus NetworkStatus
        {
            get;
            private set;
        }

		/// <summary>
		/// Gets the maintainance status.
		/// </summary>
		[DataMember]
		public MaintenanceStatus MaintenanceStatus
        {
            get;
            private set;
        }
	}
}
