namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    using System;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Configuration.Devices.AddEditDevices.Wizard.Status;
    using Client.Properties;
    using JetBrains.Annotations;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// What callers use of <see cref="DiscoveredDeviceViewModel"/>.
    /// </summary>
    public interface IDiscoveredDeviceViewModel : IViewModelBase
    {
        event EventHandler<EventArgs> IsCheckedChanged;

        bool IsChecked { get; set; }

        bool CanEditInvalidCredentials { get; }

        DisplayAddress DisplayAddress { get; }

        string MacAddress { get; }

        string Model { get; }

        Guid DeviceIdentifier { get; }

        bool HasError { get; }

        IStatusViewModel Status { get; }

        bool UseHostNameWhenPossible { get; set; }

        bool HasInvalidCredentials { get; }

        bool HasInsecureCommunication { get; }

        bool IsVerifyingCredentials { get; set; }

        DiscoveredDevice Device { get; }

        void Update(DiscoveredDevice updatedDevice);

        void UpdateErrorStatus(ErrorStatusDto errorStatus);

        void UpdateCredentials(WindowsClientApi.DeviceHandling.DeviceCredentials.VerifiedDeviceDto verifiedDevice, string userName, string password, bool useDigest);

        object[] GetFilterableObjects();
    }
}
