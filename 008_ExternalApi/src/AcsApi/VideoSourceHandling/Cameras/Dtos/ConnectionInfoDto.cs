/*
 * Address, port and O3C flag for reaching a camera, with ToString giving a compact text form of
 * the three.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class ConnectionInfoDto
    {
        public ConnectionInfoDto(string address, int port, bool isO3CDevice = false)
        {
            Address = address;
            Port = port;
            IsO3CDevice = isO3CDevice;
        }

        public string Address { get; }
        public int Port { get; }
        public bool IsO3CDevice { get; }

        public override string ToString()
        {
            return IsO3CDevice ? $"{Address}:{Port}@O3C" : $"{Address}:{Port}";
        }
    }
}
