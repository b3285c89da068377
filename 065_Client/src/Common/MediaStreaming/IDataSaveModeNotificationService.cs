/*
 * Notify reports a render surface's data save mode state; changes are published through an event.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.MediaEngine.Services.Rendering;

namespace Client.Common.MediaStreaming
{
    public interface IDataSaveModeNotificationService
    {
        event EventHandler<DataSaveModeEventArgs> DataSaveModeStateChanged;

        void Notify(RenderSurfaceId id, bool isActive);
    }
}
