/*
 * Contract for raising a camera reconnect request, using camera-id and server-id delegates set by
 * SetProviders until ResetProviders clears them.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.LiveView;

public interface ILiveViewReconnectService
{
    event EventHandler ReconnectCamera;

    void SetProviders(Func<int> cameraId, Func<ServerId> serverId);

    void ResetProviders();
}
