/*
 * Pairs a server id with its license connection status; IsOnline and IsForceOffline each test for
 * one status, so Offline makes both false.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.LicenseHandlingNew;

public class ConnectivityStatus
{
    public ConnectivityStatus(ServerId serverId, LicenseConnectionStatus connectionStatus)
    {
        this.ServerId = serverId;
        this.ConnectionStatus = connectionStatus;
    }

    public ServerId ServerId { get; }
    public LicenseConnectionStatus ConnectionStatus { get; }
    public bool IsOnline => this.ConnectionStatus == LicenseConnectionStatus.Online;
    public bool IsForceOffline => this.ConnectionStatus == LicenseConnectionStatus.ForcedOffline;
}
