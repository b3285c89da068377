using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.AssignIp
{
    /// <summary>
    /// Contains information about the IP settings on the device.
    /// </summary>
    [DataContract]
    public class IPPropertiesDto : Dto
    {
        /// <summary>
        /// All three values are plain strings, so no format check happens here; the private setters
        /// leave them settable only by this constructor and by the data contract serializer when a
        /// message is received.
        /// </summary>
        public IPPropertiesDto(string ipAddress, string subnetMask, string defaultRouter)
        {
            IPAddress = ipAddress;
            SubnetMask = subnetMask;
            DefaultRouter = defaultRouter;
        }

        /// <summary>
        /// Gets the IP address of the device.
        /// </summary>
        /// <remarks>Changing this value will affect the device connection and all active streams.</remarks>
        [DataMember]
        public string IPAddress { get; private set; }

        /// <summary>
        /// Gets the subnet mask of the device.
        /// </summary>
        /// <remarks>Changing this value will affect the device connection and all active streams.</remarks>
        [DataMember]
        public string SubnetMask { get; private set; }

        /// <summary>
        /// Gets the default router of the device.
        /// </summary>
        /// <remarks>Changing this value will affect the device connection and all active streams.</remarks>
        [DataMember]
        public string DefaultRouter { get; private set; }
    }
}
