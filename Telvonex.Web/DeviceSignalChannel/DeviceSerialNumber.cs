namespace Telvonex.Web.DeviceSignalChannel
{
    /// <summary>
    /// The serial number a device (or server) is known by at the relay.
    /// </summary>
    public class DeviceSerialNumber
    {
        public DeviceSerialNumber(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
