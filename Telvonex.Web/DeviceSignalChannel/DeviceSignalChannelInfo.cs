using System;

namespace Telvonex.Web.DeviceSignalChannel
{
    /// <summary>
    /// Where a device's signal channel is: the signal server it uses.
    /// </summary>
    public class DeviceSignalChannelInfo
    {
        public DeviceSignalChannelInfo(Uri signalServerEndpoint)
        {
            SignalServerEndpoint = signalServerEndpoint;
        }

        public Uri SignalServerEndpoint { get; }
    }
}
