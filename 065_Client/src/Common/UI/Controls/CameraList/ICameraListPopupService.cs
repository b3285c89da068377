namespace Client.Common.UI.Controls.CameraList
{
    using System;
    using System.Windows;
    using Telvonex.Core.DependencyInjection;
    using Client.Application.ViewNavigation;
    using Client.Common.Cameras.Data;

    /// <summary>
    /// What callers use of <see cref="CameraListPopupService"/>.
    /// </summary>
    public interface ICameraListPopupService
    {
        event EventHandler<EventArgs> OpenCameraListPopupRequested;

        event EventHandler<CameraListPopupStateEventArgs> CameraListPopupStateChanged;

        void OpenCameraListPopup();

        void UpdateCameraListPopupState(Window owner, bool isOpen);

        void Navigate(CameraModel camera);
    }
}
