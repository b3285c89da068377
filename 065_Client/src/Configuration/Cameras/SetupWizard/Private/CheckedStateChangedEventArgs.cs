/*
 * Event data for a checked-state change, carrying the new state and the discovered camera view
 * model it applies to.
 */
using System;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public class CheckedStateChangedEventArgs : EventArgs
    {
        public CheckedStateChangedEventArgs(bool isChecked, IDiscoveredCameraViewModel discoveredCamera)
        {
            IsChecked = isChecked;
            DiscoveredCamera = discoveredCamera;
        }

        public bool IsChecked { get; private set; }

        public IDiscoveredCameraViewModel DiscoveredCamera { get; private set; }
    }
}
