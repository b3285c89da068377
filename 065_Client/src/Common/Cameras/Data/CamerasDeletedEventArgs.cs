using System;
using System.Collections.Generic;

namespace Client.Common.Cameras.Data
{
    public class CamerasDeletedEventArgs : EventArgs
    {
        /// <summary>
        /// When the caller does not say otherwise, the server counts as connected.
        /// </summary>
        public CamerasDeletedEventArgs(IEnumerable<CameraModel> cameras, bool isServerConnected = true)
        {
            Cameras = cameras;
            IsServerConnected = isServerConnected;
        }

        public IEnumerable<CameraModel> Cameras { get; }

        /// <summary>
        /// Even if the client think the Server is connected, it can still be the Server status change event was not sent.
        /// </summary>
        public bool IsServerConnected { get; }
    }
}
