using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.MediaEngine.Services.Rendering;

namespace Client.Common.MediaStreaming.Private
{
    /// <summary>
    /// One shared instance, so every live module's notice reaches every subscriber (which filters by Id).
    /// </summary>
    [SingleInstance]
    internal class DataSaveModeNotificationService : IDataSaveModeNotificationService
    {
        public event EventHandler<DataSaveModeEventArgs> DataSaveModeStateChanged;

        public void Notify(RenderSurfaceId id, bool isActive)
        {
            DataSaveModeStateChanged?.Invoke(this, new DataSaveModeEventArgs(id, isActive));
        }
    }
}
