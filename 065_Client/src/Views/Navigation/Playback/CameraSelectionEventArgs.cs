/*
 * Event data carrying a tab identifier and the cameras selected in it; the sequence is stored as
 * given, neither copied nor enumerated.
 */
using System;
using System.Collections.Generic;
using Client.Common.Cameras.Data;

namespace Client.Views.Navigation.Playback
{
    public class CameraSelectionEventArgs : EventArgs
    {

        public CameraSelectionEventArgs(Guid tabId, IEnumerable<CameraModel> cameras)
        {
            TabId = tabId;
            Cameras = cameras;
        }

        public Guid TabId { get; }

        public IEnumerable<CameraModel> Cameras { get; }
    }
}
