using WindowsClientApi.Common;
using System.Runtime.Serialization;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.DeviceHandling.AssignIp
{
    /// <summary>
    /// Assign IP settings dto class
    /// </summary>
    [DataContract]
    public class AssignIPSettingsDto : Dto
    {
        /// <summary>
        /// Is this information selected for assign ip
        /// </summary>
        [DataMember]
        public int? Id { get; private set; }

        /// <summary>
        /// The product type selected
        /// </summary>
        [DataMember]
        public ProductType ProductType { get; private set; }

        /// <summary>
        /// The address selected
        /// </summary>
        [DataMember]
        public string Address { get; private set; }
        
        /// <summary>
        /// The network settings containing subnet mask and gateway address (if available).
        /// </summary>
        [DataMember]
        public NetworkSettingsDto NetworkSettings { get; private set; }

        public AssignIPSettingsDto(int? id, ProductType productType, string address, NetworkSettingsDto networkSettings)
        {
            // Id is nullable and is stored as given.
            Id = id;
            ProductType = productType;
            Address = address;
            NetworkSettings = networkSettings;
        }
    }
}
