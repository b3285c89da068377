/*
 * Immutable description of how to reach and log in to one device. The constructor rejects a null
 * address, user name or password, and an out-of-range port, before storing anything.
 */
using Telvonex.Core.Contracts;
using HttpClientManagement;

namespace DeviceCommunication.DeviceInteraction
{
    public class DeviceConnectInfo
    {
        public DeviceConnectInfo(string address, int port, Protocol protocol, string userName, string password,
            PasswordEncryption passwordEncryption)
        {
            Parameter.RequiresNotNull(address);
            // Both bounds are exclusive, so the allowed range is 1 to 65534; e.g. 443 passes,
            // while 0 and 65535 fail.
            Parameter.Requires(port > 0 && port < 65535);
            Parameter.RequiresNotNull(userName);
            Parameter.RequiresNotNull(password);

            Address = address;
            Port = port;
            Protocol = protocol;
            UserName = userName;
            Password = password;
            PasswordEncryption = passwordEncryption;
        }

        public string Address { get; }
        public int Port { get; }
        public Protocol Protocol { get; }
        public string UserName { get; }
        public string Password { get; }
        public PasswordEncryption PasswordEncryption { get; }
    }
}
