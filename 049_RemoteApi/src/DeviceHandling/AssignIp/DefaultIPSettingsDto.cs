using WindowsClientApi.Common;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.AssignIp
{
    /// <summary>
    /// Default IP settings dto class
    /// </summary>
    [DataContract]
    public class DefaultIPSettingsDto: Dto
    {
        /// <summary>
        /// Default subnet mask
        /// </summary>
        [DataMember]
        public string SubnetMask { get; private set; }

        /// <summary>
        /// Default router address
        /// </summary>
        [DataMember]
        public string DefaultRouter { get; private set; }

        public DefaultIPSettingsDto(string subnetMask, string defaultRouter)
        {
            // Both values are stored as given; nothing checks that they are address strings.
            SubnetMask = subnetMask;
            DefaultRouter = defaultRouter;
        }
    }
}
