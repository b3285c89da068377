using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Common.UI.Controls.ServerSelection;

/// <summary>
/// Mutable on purpose: the view model writes SelectedServerId back on every reported selection
/// change. A rebuild from the same instance then restores that choice.
/// </summary>
public class ServerSelectionControlParameters
{
    /// <summary>
    /// ServerId.Empty means no preset, so the first connected server is picked. The default
    /// permission check accepts every server.
    /// </summary>
    public ServerSelectionControlParameters(bool isDisplayingText)
        : this(ServerId.Empty, isDisplayingText, _ => true)
    {
    }

    public ServerSelectionControlParameters(bool isDisplayingText, Func<TotalUserPermissionsDto, bool> hasPermission)
        : this(ServerId.Empty, isDisplayingText, hasPermission)
    {
    }

    public ServerSelectionControlParameters(ServerId selectedServerId, bool isDisplayingText)
        : this(selectedServerId, isDisplayingText, _ => true)
    {
    }

    public ServerSelectionControlParameters(ServerId selectedServerId, bool isDisplayingText, Func<TotalUserPermissionsDto, bool> hasPermission)
    {
        SelectedServerId = selectedServerId;
        IsDisplayingText = isDisplayingText;
        HasPermission = hasPermission;
    }

    public ServerId SelectedServerId { get; set; }

    public bool IsDisplayingText { get; set; }

    public Func<TotalUserPermissionsDto, bool> HasPermission { get; set; }
}
