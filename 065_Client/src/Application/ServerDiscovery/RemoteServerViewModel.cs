/*
 * Wraps a ServerData for a server list and derives its display name, tooltips and whether the
 * entry can be selected. The public constructor, used for configured servers, does no version
 * check and sets ProtocolVersion to 100.0. CreateFromDiscoveredServer uses the private constructor
 * instead. That constructor compares the server's protocol version with the client's
 * IProtocolVersion and enables the entry only on an exact match.
 */
namespace Client.Application.ServerDiscovery;

using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using CA.Core.Properties;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.Versions;

public class RemoteServerViewModel : ViewModelBase
{
    private const string LocalhostString = "localhost";

    private readonly IProtocolVersion protocolVersion;

    public RemoteServerViewModel(ServerData model, bool isActive = true, bool isDiscoveredServer = false)
    {
        this.ServerData = model;
        this.Name = model.Name;
        this.protocolVersion = ServiceLocator.Get<IProtocolVersion>();
        this.IsDiscoveredServer = isDiscoveredServer;
        this.ProtocolVersion = new System.Version(100, 0);
        this.IsActive = isActive;
        // UpdateToolTip reads IsActive, so IsActive has to be assigned before this call.
        this.UpdateToolTip();
        this.IsEnabled = this.IsActive;
    }

    private RemoteServerViewModel(ServerData model, bool isDiscoveredServer, System.Version serverProtocolVersion, bool isActive = true)
    {
        this.protocolVersion = ServiceLocator.Get<IProtocolVersion>();
        // The comparison is made once so that the tooltip and IsEnabled agree. Only 0 counts as
        // compatible. For example, client 2.1 against server 2.0 gives 1, so the entry is disabled
        // and shows the incompatible-version tooltip.
        int comparison = this.CompareServerAndClientVersion(serverProtocolVersion);
        this.IsDiscoveredServer = isDiscoveredServer;
        this.ServerData = model;
        this.Name = model.Name;
        this.IsActive = isActive;
        this.UpdateToolTip(comparison == 0);
        this.IsEnabled = this.IsActive && comparison == 0;
        this.ProtocolVersion = serverProtocolVersion;
    }

    public ServerData ServerData { get; set; }

    public string Name
    {
        get => Get<string>();
        set
        {
            Set(value);
            // Notifying every property makes derived values such as DisplayName refresh when the
            // name changes.
            NotifyAllPropertiesChanged();
        }
    }

    /// <summary>
    /// For example, a configured server named Main on port 8080 shows "Main:8080", while a
    /// discovered server shows just "Main" even when it has a port.
    /// </summary>
    public string DisplayName => IsRemoteAccessV2Server
        ? Resources.RemoteServer_RemoteAccessServer.FormatUI(Name)
        : !ServerData.Port.HasValue || IsDiscoveredServer ? Name : $"{Name}:{ServerData.Port}";

    public string ToolTip
    {
        get => Get<string>();
        set => Set(value);
    }

    public string MultiVersionClientToolTip
    {
        get => Get<string>();
        set => Set(value);
    }

    public string AddressAndPort => ServerData.AddressAndPort;

    public bool IsEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsActive
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsDiscoveredServer { get; private set; }

    public bool IsRemoteAccessV2Server => ServerData.IsRemoteAccessV2Server;

    public System.Version ProtocolVersion { get; private set; }

    /// <summary>
    /// The content is the inventory-id text for remote access v2 servers and the address and port
    /// otherwise. An inactive entry shows the inactive message built from the address and ignores
    /// compatible.
    /// </summary>
    public void UpdateToolTip(bool compatible = true)
    {
        string content;
        if (IsRemoteAccessV2Server)
        {
            content = Resources.RemoteAccessV2_ServerListTooltip.FormatUI(this.ServerData.InventoryId);
        }
        else
        {
            content = ServerData.AddressAndPort;
        }

        if (IsActive)
        {
            MultiVersionClientToolTip = content;
            ToolTip = compatible
                ? MultiVersionClientToolTip
                : Resources.RemoteServer_Incompatible_Version.FormatUI(content);
        }
        else
        {
            MultiVersionClientToolTip = Resources.RemoteServer_Inactive.FormatUI(this.ServerData.Address);
            ToolTip = MultiVersionClientToolTip;
        }
    }

    /// <summary>
    /// A local server is addressed as localhost instead of its advertised address. The entry is
    /// marked as discovered and active, and both credential flags are set.
    /// </summary>
    public static RemoteServerViewModel CreateFromDiscoveredServer(DiscoveredServer discoveredServer)
    {
        return new RemoteServerViewModel(new ServerData
                {
                    Address = discoveredServer.IsLocalServer ? LocalhostString : discoveredServer.Address,
                    Name = discoveredServer.ServerName,
                    Port = discoveredServer.HttpPort,
                    ServerId = discoveredServer.ServerId,
                    IsSavingCredentials = true,
                    IsUsingCurrentUser = true,
                    InventoryId = discoveredServer.InventoryId
                }, true, discoveredServer.ProtocolVersion);
    }

    /// <summary>
    /// A positive result means the client's version is newer than the server's, and a negative one
    /// means it is older.
    /// </summary>
    private int CompareServerAndClientVersion(System.Version serverProtocolVersion) =>
        this.protocolVersion.Version.CompareTo(serverProtocolVersion);
}
