using System;
using System.Collections.Generic;
using Telvonex.Net;
using Telvonex.UI.Mvvm;
using Client.Configuration.Discovery.Private;
using Client.Configuration.Discovery.Private.AddDevices.Wizard;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Discovery
{
    /// <summary>
    /// A device row of the device discovery (the newer add-device wizard), as its callers use it.
    /// </summary>
    public interface IDiscoveredDeviceViewModel : IViewModelBase
    {
        DiscoveredDevice Device { get; }

        DeviceConnection DeviceConnection { get; }

        string MacAddress { get; }

        CameraDisplayName DisplayName { get; set; }

        DisplayIPAddress DisplayAddress { get; }

        string Manufacturer { get; }

        string Model { get; }

        string Description { get; set; }

        Guid DeviceIdentifier { get; }

        bool IsPasswordProtected { get; }

        string Password { get; set; }

        bool HasUnencryptedAuthentication { get; }

        bool HasMultipleViewAreas { get; }

        HttpsOptions HttpsOptions { get; set; }

        bool IsCamera { get; }

        bool IsLoading { get; set; }

        bool IsVisible { get; }

        bool IsAlreadyAdded { get; set; }

        bool IsIgnoringAutoDiscoveryDevices { get; set; }

        DiscoveryTypeDto DiscoveryType { get; set; }

        IEnumerable<SiteDesignerDevice> SiteDesignerDevices { get; set; }

        SiteDesignerDevice SelectedSiteDesignerDevice { get; set; }

        string TelvonexRecorderEncryptionPassword { get; set; }

        int? DeviceIdAfterAdd { get; set; }

        int? CameraIdAfterAdd { get; set; }

        void UpdateErrorStatus(ErrorStatusDto errorStatus);

        void UpdateDiscoveredDeviceInformation(DiscoveredDevice updatedDevice);

        void RefreshIsVisible();
    }
}
