/*
 * Lighter server-selection contract exposing the selected server id and the control's visibility.
 * It raises events when the selection changes and when the selected server's connection state
 * changes. HasPermission is a settable predicate over a user's total permissions.
 * TrySetSelectedServer returns a success flag instead of throwing.
 */
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Common.UI.Controls.ServerSelection;

public interface ISimpleServerSelectionControlViewModel
{
    event EventHandler<ServerSelectionChangedEventArgs> ServerSelectionChanged;

    event EventHandler<ServerConnectionStateChangedEventArgs> SelectedServerConnectionStateChanged;

    Visibility ControlVisibility { get; }

    ServerId SelectedServerId { get; }
    
    Func<TotalUserPermissionsDto, bool> HasPermission { get; set; }

    void RefreshControlVisibilityAndUpdateServerSelection();

    bool TrySetSelectedServer(ServerId serverId);
}
