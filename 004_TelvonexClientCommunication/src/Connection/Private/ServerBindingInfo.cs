/*
 * Holds the resolved details used to bind to one server: protocol, IP and textual address, port,
 * credentials, inventory id, and the remote-access and gateway flags. Everything is fixed at
 * construction except IsRoutedViaApiGateway, which can be changed afterwards.
 */
using Telvonex.ClientCommunication.Servers;
using System.Net;
using Telvonex.Core.Text;

namespace Telvonex.ClientCommunication.Connection.Private;

public class ServerBindingInfo
{
    public ServerBindingInfo(ProtocolType protocolType, IPAddress ipAddress, string address, int port,
        NetworkCredential credentials, InventoryId inventoryId, bool isRemoteAccessV2Server, bool isRoutedViaApiGateway)
    {
        ProtocolType = protocolType;
        IpAddress = ipAddress;
        Address = address;
        Port = port;
        Credentials = credentials;
        InventoryId = inventoryId;
        IsRemoteAccessV2Server = isRemoteAccessV2Server;
        IsRoutedViaApiGateway = isRoutedViaApiGateway;
    }

    public ProtocolType ProtocolType { get; }
    public IPAddress IpAddress { get; }
    public string Address { get; }
    public int Port { get; }
    public NetworkCredential Credentials { get; }

    public InventoryId InventoryId { get; }

    public bool IsRemoteAccessV2Server { get; }

    public bool IsRoutedViaApiGateway { get; set; }

    public override string ToString()
    {
        // Credentials and the gateway flag are left out of this text.
        return Txt.I($"ProtocolType: {ProtocolType}, Address: {Address} IPAddress: {IpAddress}, Port: {Port}, InventoryId: {InventoryId}, IsRemoteAccessV2Server: {IsRemoteAccessV2Server}");
    }
}
