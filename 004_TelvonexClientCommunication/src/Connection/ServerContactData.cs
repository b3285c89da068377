/*
 * Contact details for reaching a server before binding: IP and textual address, an optional port,
 * credentials, and remote-access and inventory data. A missing inventory id becomes
 * InventoryId.Empty, and only Address can change after construction.
 */
using System.Net;
using Telvonex.ClientCommunication.Servers;

namespace Telvonex.ClientCommunication.Connection;

public class ServerContactData
{
    public ServerContactData(IPAddress ipAddress, string address, int? port, NetworkCredential credentials,
        bool isRemoteAccessV2Server = false, InventoryId? inventoryId = null)
    {
        IPAddress = ipAddress;
        Address = address;
        Port = port;
        Credentials = credentials;
        IsRemoteAccessV2Server = isRemoteAccessV2Server;
        InventoryId = inventoryId ?? InventoryId.Empty;
    }

    public IPAddress IPAddress { get; }
    public string Address { get; set; }
    public int? Port { get; }
    public NetworkCredential Credentials { get; }

    public bool IsRemoteAccessV2Server { get; }

    public InventoryId InventoryId { get; }
}
