namespace Client.Discovery.Private
{
    using System;
    using System.Collections.Generic;
    using Client.Common.Cameras;
    using Client.Common.UI.Controls.CustomToolTip;
    using Client.Discovery.Private.AddDevices.Wizard;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;
    using IStatusViewModel = Client.Configuration.Discovery.IStatusViewModel;

    /// <summary>
    /// What callers use of <see cref="DiscoveredDeviceViewModel"/>.
    /// </summary>
    public interface IDiscoveredDeviceViewModel
    {
        DiscoveredDevice Device { get; }

        bool CanEditInvalidCredentials { get; }

        string MacAddress { get; }

        CameraDisplayName DisplayName { get; set; }

        DisplayAddress DisplayAddress { get; }

        string Manufacturer { get; }

        IEnumerable<SiteDesignerCamera> SiteDesignerCameras { get; set; }

        SiteDesignerCamera SelectedSiteDesignerCamera { get; set; }

        string Model { get; }

        string Description { get; }

        IPreInstalledCameraToolTipViewModel ToolTipViewModel { get; set; }

        Guid DeviceIdentifier { get; }

        bool? IsPasswordProtected { get; }

        string Password { get; set; }

        bool HasInvalidCredentials { get; }

        bool IsEnabled { get; }

        bool IsVerifyingCredentials { get; set; }

        bool IsCamera { get; }

        string IconTemplateKey { get; }

        IStatusViewModel Status { get; }

        bool HasMultipleViewAreas { get; }

        bool DefaultCheckedState { get; }

        void Update(ErrorStatusDto errorStatus);

        void Update(DiscoveredDevice updatedDevice);

        object[] GetFilterableObjects();
    }
}
