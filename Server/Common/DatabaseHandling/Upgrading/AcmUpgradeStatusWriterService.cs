using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using CA.Core.ApplicationSettings;
using WindowsClientApi.Admin;

namespace Server.Common.DatabaseHandling.Upgrading
{
    /// <summary>
    /// Sends the database upgrade status of the ACM server to the admin tray, which listens on 127.0.0.1 at the
    /// product's upgrade status port (IUpgradeStatusConfig): one datagram, the binary-serialized status.
    /// </summary>
    public class AcmUpgradeStatusWriterService
    {
        private readonly IUpgradeStatusConfig upgradeStatusConfig;

        public AcmUpgradeStatusWriterService(IUpgradeStatusConfig upgradeStatusConfig)
        {
            this.upgradeStatusConfig = upgradeStatusConfig;
        }

        public void Write(DatabaseUpgradeStatus status)
        {
            using (var stream = new MemoryStream())
            using (var client = new UdpClient())
            {
                new BinaryFormatter().Serialize(stream, status);
                client.Send(stream.ToArray(), (int)stream.Length, new IPEndPoint(IPAddress.Loopback, upgradeStatusConfig.UdpPort));
            }
        }
    }
}
