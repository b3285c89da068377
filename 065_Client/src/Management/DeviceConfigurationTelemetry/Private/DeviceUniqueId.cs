using System;

namespace Client.Management.DeviceConfigurationTelemetry.Private
{
    /// <summary>
    /// Device identity across servers; device ids alone may repeat between servers.
    /// </summary>
    internal class DeviceUniqueId : ComparableExtra<DeviceUniqueId>
    {
        public DeviceUniqueId(string serverId, int deviceId)
        {
            ServerId = serverId;
            DeviceId = deviceId;
        }

        public string ServerId { get; }
        public int DeviceId { get; }

        // ServerId is compared first, thus the devices can be sorted separately by SeverId, providing an opportunity to generate 
        // a separate operation per Server
        protected override IComparable[] GetCompareElements()
        {
            return new IComparable[]{ ServerId, DeviceId };
        }
    }
}
