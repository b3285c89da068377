namespace Client.Configuration.Cameras.ViewSettings
{
    using Telvonex.UI.Mvvm;
    using Client.Common.Cameras.Data;
    using Client.LiveView.Views.Data;
    using Client.Management.Common.Devices;

    /// <summary>
    /// What callers use of <see cref="Private.ViewSelectionControlViewModel"/>: the camera, view or
    /// aux device picked on the selected tab.
    /// </summary>
    public interface IViewSelectionControlViewModel : IViewModelBase
    {
        CameraModel SelectedCamera { get; }

        ViewFrame SelectedViewFrame { get; }

        DeviceModel SelectedAuxDevice { get; }

        bool IsCameraSelected { get; }

        bool IsAuxDeviceSelected { get; }

        bool IsViewSelected { get; }
    }
}
