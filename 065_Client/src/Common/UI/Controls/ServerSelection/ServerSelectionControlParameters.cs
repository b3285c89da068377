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

    /// <summary>
    /// The view dialogs' form: sendOnParameterChange is false there and true for the main selection.
    /// </summary>
    public ServerSelectionControlParameters(ServerId selectedServerId, bool isDisplayingText = false, bool sendOnParameterChange = true)
        : this(selectedServerId, isDisplayingText, _ => true)
    {
        SendOnParameterChange = sendOnParameterChange;
    }

    public ServerSelectionControlParameters(ServerId selectedServerId, bool isDisplayingText, Func<TotalUserPermissionsDto, bool> hasPermission, bool hideInSystemServerMode)
        : this(selectedServerId, isDisplayingText, hasPermission)
    {
        HideInSystemServerMode = hideInSystemServerMode;
    }

    /// <summary>
    /// The configuration dialogs' form. canShowAll: an "all servers" entry may be offered;
    /// forceLocalIp: the selected server is reached on its local address. No permission check
    /// given accepts every server.
    /// </summary>
    public ServerSelectionControlParameters(bool forceLocalIp = false, ServerId serverId = default(ServerId), bool canShowAll = false, Func<TotalUserPermissionsDto, bool> permission = null)
        : this(serverId, false, permission ?? (_ => true))
    {
        CanShowAll = canShowAll;
        ForceLocalIp = forceLocalIp;
    }

    public bool CanShowAll { get; set; }

    public bool ForceLocalIp { get; set; }

    public ServerId SelectedServerId { get; set; }

    public bool IsDisplayingText { get; set; }

    public Func<TotalUserPermissionsDto, bool> HasPermission { get; set; }

    /// <summary>
    /// Whether the selection is hidden while the client runs in system server mode.
    /// </summary>
    public bool HideInSystemServerMode { get; set; }

    /// <summary>
    /// Whether a selection change is sent on (false for the selections inside view dialogs).
    /// </summary>
    public bool SendOnParameterChange { get; set; } = true;
}
