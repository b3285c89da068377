/*
 * Pairs a device MAC address with raw collected bytes; both are set once in the constructor.
 */
namespace WindowsClientApi.DeviceHandling.CollectData
{
    public class CollectDataResultDto
    {
        public CollectDataResultDto(string macAddress, byte[] data)
        {
            MacAddress = macAddress;
            Data = data;
        }

        public string MacAddress { get; private set; }

        public byte[] Data { get; private set; }

    }
}
