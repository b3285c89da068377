/*
 * One entry of the server selection list: it holds the server's id, name and state flags and
 * composes from them the Name shown in the list.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using Client.Properties;

namespace Client.Common.UI.Controls.ServerSelection;

public class ServerViewModel : ViewModelBase
{
    public ServerViewModel(ServerId serverId, string serverName)
    {
        ServerId = serverId;
        ServerName = serverName;
        // Both start true, so a bare entry reads as plain ServerName until the flags are set.
        IsAccessible = true;
        IsConnected = true;
    }

    public ServerId ServerId { get; }

    public string ServerName
    {
        get => Get<string>();
        set
        {
            Parameter.RequiresNotNull(value);
            Set(value);
            // Every setter notifies all properties, so bindings to the computed Name and IsEnabled
            // refresh with it.
            NotifyAllPropertiesChanged();
        }
    }
    
    public Client.Common.UI.Controls.NaturalSorting.ComparableName Name
    {
        get
        {
            string name;
            
            // Checked in priority order and only the first match is shown: an inaccessible,
            // disconnected server reads only as access denied.
            if (!IsAccessible)
            {
                name = ServerName + " (" + Resources.ServerViewModel_AccessDenied + ")";
            }
            else if(ReconnectionFailed)
            {
                name = ServerName + " (" + Resources.ServerViewModel_ReconnectingFailed + ")";
            }
            else if (!IsConnected)
            {
                name = ServerName + " (" + Resources.ServerViewModel_Reconnecting + ")";
            }
            else if (IsRemoteAccessV2Server)
            {
                // Connected RemoteAccessV2 servers get their name formatted into the resource text
                // instead of a suffix.
                name = Resources.RemoteAccessV2_Address.FormatUI(ServerName);
            }
            else
            {
                name = ServerName;
            }

            return new Client.Common.UI.Controls.NaturalSorting.ComparableName(name);
        }
    }

    public bool IsAccessible
    {
        get => Get<bool>();
        set
        {
            Set(value);
            NotifyAllPropertiesChanged();
        }
    }

    public bool IsConnected
    {
        get => Get<bool>();

        set
        {
            Set(value);
            NotifyAllPropertiesChanged();
        }
    }

    public bool IsRemoteAccessV2Server
    {
        get => Get<bool>();

        set
        {
            Set(value);
            NotifyAllPropertiesChanged();
        }
    }

    public bool ReconnectionFailed
    {
        get => Get<bool>();

        set
        {
            Set(value);
            NotifyAllPropertiesChanged();
        }
    }

    /// <summary>
    /// Only access decides this; disconnected entries stay enabled.
    /// </summary>
    public bool IsEnabled => IsAccessible;

    public override string ToString()
    {
        return Name.ToString();
    }
}
