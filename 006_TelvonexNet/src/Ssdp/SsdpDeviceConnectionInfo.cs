namespace Telvonex.Net.Ssdp
{
    using System;
    using System.Net;

    /// <summary>
    /// Describes one path: which sender a packet came from, which local address received it, and
    /// where the description lives. The link-local and subnet checks are recomputed on each read,
    /// so changing a property updates them.
    /// </summary>
    public class SsdpDeviceConnectionInfo
    {
        private readonly IPAddressHelper ipAddressHelper;
        public SsdpDeviceConnectionInfo(IPEndPoint ipAddress, IPEndPoint localReceivingIPAddress, IPAddress subnetMask, Uri xmlDescriptionLocation, bool isExternalLocation = false, bool isDescriptionDownloadSuccessful = false)
        {
            RemoteIPAddress = ipAddress;
            LocalReceivingIPAddress = localReceivingIPAddress;
            SubnetMask = subnetMask;
            XmlDescriptionLocation = xmlDescriptionLocation;
            IsExternalLocation = isExternalLocation;
            IsDescriptionDownloadSuccessful = isDescriptionDownloadSuccessful;
            ipAddressHelper = new IPAddressHelper();
        }

        /// <summary>
        /// Gets/sets IP address of sender.
        /// </summary>
        public IPEndPoint RemoteIPAddress { get; set; }

        /// <summary>
        /// Gets/sets IP address of receiver.
        /// </summary>
        public IPEndPoint LocalReceivingIPAddress { get; set; }

        /// <summary>
        /// Gets/sets the subnet mask of client
        /// </summary>
        public IPAddress SubnetMask { get; set; }

        /// <summary>
        /// Gets/sets the location of the xml description.
        /// </summary>
        public Uri XmlDescriptionLocation { get; set; }

        /// <summary>
        /// Gets/sets if the file is hosted remotely or not.
        /// </summary>
        public bool IsExternalLocation { get; set; }

        /// <summary>
        /// Gets if the IP given for the host is an invalid address.
        /// An invalid address is a location address outside the subnet of the local receiving address.
        /// </summary>
        public bool IsInvalidIP
        {
            get
            {
                return IsInvalidAddress();
            }
        }

        /// <summary>
        /// Gets/sets if the xml has been available to be downloaded.
        /// </summary>
        public bool IsDescriptionDownloadSuccessful { get; set; }

        /// <summary>
        /// True if the sender's IP is a link local address.
        /// </summary>
        public bool IsRemoteLinkLocalIPAddress
        {
            get
            {
                return ipAddressHelper.IsLinkLocal(RemoteIPAddress.Address);
            }
        }

        /// <summary>
        /// True if the receiving local IP is a link local address.
        /// </summary>
        public bool IsLocalLinkLocalIPAddress
        {
            get
            {
                return ipAddressHelper.IsLinkLocal(LocalReceivingIPAddress.Address);
            }
        }

        /// <summary>
        /// True if the location field contains a link local address (apll address).
        /// </summary>
        public bool IsLocationLinkLocalIPAddress
        {
            get
            {
                // Parse throws FormatException for a host name, so these checks need the location
                // to be an IP literal.
                IPAddress locationAddress = IPAddress.Parse(XmlDescriptionLocation.Host);
                return ipAddressHelper.IsLinkLocal(locationAddress);
            }
        }

        /// <summary>
        /// True if the location field contains the same address as the one sending the message.
        /// </summary>
        public bool IsLocationAddressMatchingRemote
        {
            get
            {
                IPAddress locationAddress = IPAddress.Parse(XmlDescriptionLocation.Host);
                return RemoteIPAddress.Address.Equals(locationAddress);
            }
        }

        /// <summary>
        /// Checks if the location address lies outside the subnet of the local receiving address.
        /// </summary>
        /// <returns>True if invalid</returns>
        private bool IsInvalidAddress()
        {
            uint ipAddress = BitConverter.ToUInt32(IPAddress.Parse(XmlDescriptionLocation.Host).GetAddressBytes(), 0);
            uint localAddress = BitConverter.ToUInt32(LocalReceivingIPAddress.Address.GetAddressBytes(), 0);
            uint subnetMask = BitConverter.ToUInt32(SubnetMask.GetAddressBytes(), 0);
            return (localAddress & subnetMask) != (ipAddress & subnetMask);
        }
    }
}
