/*
 * Holds one row of the invalid-device dialog. The constructor rejects a null address and a null or
 * empty MAC address or status, so all three properties, settable only inside the class, are always
 * filled.
 */
using Client.Common.Network;

namespace Client.Management.Common.InvalidDevices
{
    public class InvalidDeviceViewModel
    {
        public InvalidDeviceViewModel(Address address, string macAddress, string status)
        {
            ArgumentNullException.ThrowIfNull(address);
            ArgumentException.ThrowIfNullOrEmpty(macAddress);
            ArgumentException.ThrowIfNullOrEmpty(status);

            Address = address;
            MacAddress = macAddress;
            Status = status;
        }

        public Address Address { get; private set; }

        public string MacAddress { get; private set; }

        public string Status { get; private set; }
    }
}
