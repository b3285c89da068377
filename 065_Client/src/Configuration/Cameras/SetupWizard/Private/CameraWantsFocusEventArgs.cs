/*
 * Event data carrying the discovered camera view model given to its constructor; the property is
 * set only there.
 */
using System;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public class CameraWantsFocusEventArgs: EventArgs
    {
        public CameraWantsFocusEventArgs(IDiscoveredCameraViewModel discoveredCamera)
        {
            DiscoveredCamera = discoveredCamera;
        }

        public IDiscoveredCameraViewModel DiscoveredCamera { get; private set; }
    }
}
