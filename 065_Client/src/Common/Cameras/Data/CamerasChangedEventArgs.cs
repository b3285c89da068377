/*
 * Event data carrying the changed cameras, kept as the exact sequence given to the constructor.
 */
using System;
using System.Collections.Generic;

namespace Client.Common.Cameras.Data
{
    public class CamerasChangedEventArgs : EventArgs
    {
        public CamerasChangedEventArgs(IEnumerable<CameraModel> cameras)
        {
            Cameras = cameras;
        }

        public IEnumerable<CameraModel> Cameras { get; }
    }
}
