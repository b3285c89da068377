namespace Client.Common.UI.Controls.CameraList.Private
{
    using System.Windows;
    using Client.Application.ViewNavigation;
    using Client.Common.Cameras.Data;

    /// <summary>
    /// What callers use of <see cref="MonitorCameraListPopupService"/>.
    /// </summary>
    public interface IMonitorCameraListPopupService
    {
        Window Owner { get; set; }

        void Navigate(CameraModel camera);
    }
}
