/*
 * Carries the camera that navigation moved to, for navigation event handlers.
 */
namespace Client.Views.Navigation;

using System;

using Client.Common.Cameras.Data;

public class CameraNavigatedEventArgs : EventArgs
{
    public CameraNavigatedEventArgs(CameraModel camera)
    {
        Camera = camera;
    }

    public CameraModel Camera { get; }
}
