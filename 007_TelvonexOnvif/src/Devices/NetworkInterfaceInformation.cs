/*
 * Holds the Api NetworkInterface array passed in; the same array reference is kept, so changes to
 * it show through.
 */
using Telvonex.Onvif.Api;

namespace Telvonex.Onvif.Devices 
{
    public class NetworkInterfaceInformation
    {
        public NetworkInterfaceInformation(NetworkInterface[] networkInterfaces)
        {
            NetworkInterfaces = networkInterfaces;
        }

        public NetworkInterface[] NetworkInterfaces { get; }
    }
}
