using System;
using Telvonex.MediaEngine.Services.Rendering;

namespace Client.Common.MediaStreaming
{
    /// <summary>
    /// Data save mode was turned on or off for the video shown on a render surface.
    /// </summary>
    public class DataSaveModeEventArgs : EventArgs
    {
        public DataSaveModeEventArgs(RenderSurfaceId id, bool isActive)
        {
            Id = id;
            IsActive = isActive;
        }

        public RenderSurfaceId Id { get; }

        public bool IsActive { get; }
    }
}
