/*
 * Represents one row of a firmware upgrade list: a group of devices sharing one model, with the
 * firmware choices for it. The constructor derives the device count, model, product type, current
 * firmware text and tooltips from the devices. Firmwares are wrapped and sorted newest first.
 * Selecting a firmware checks the row, and every change of IsChecked raises IsCheckedChanged.
 * SetIsCheckedIfNotLatestFirmware rechecks the row against the current version.
 */
using CA.Core.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CA.Core;
using Client.Common.Firmware;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.Firmware.Private.UI
{
    public class UpgradeDeviceModelViewModel : ViewModelBase, IFilterable
    {
        /// <summary>
        /// Caps how many devices are listed in DevicesToolTip before an ellipsis line is added.
        /// </summary>
        private const int MaxNumberOfDevicesInToolTip = 10;
        private readonly IEnumerable<ManageableDeviceDto> devices;
        private readonly bool hasMultipleFirmwares;

        public UpgradeDeviceModelViewModel(IEnumerable<ManageableDeviceDto> devices, IEnumerable<FirmwareInfo> firmwares)
        {
            // Requires a non-null, non-empty device set where every device has the first device's
            // model.
            Parameter.RequiresNotNull(devices);
            Parameter.Requires(devices.Any());
            Parameter.Requires(devices.All(device => device.Model == devices.First().Model));
            Parameter.RequiresNotNull(firmwares);

            this.devices = devices;

            // Sorted descending by FirmwareViewModel's own ordering, so index 0 is what
            // HasNewestFirmwareSelected treats as newest. Setting this property also sets
            // IsEnabled to whether any firmware exists.
            Firmwares = firmwares
                .Select(firmware => new FirmwareViewModel(firmware))
                .OrderByDescending(f => f)
                .ToList();

            DeviceCount = devices.Count();
            var firstDevice = devices.First();
            Model = firstDevice.Model;
            ProductType = firstDevice.ProductType;

            // Mixed versions are joined in sorted order: devices on 1.2 and 1.1 give "1.1, 1.2"
            // here and one version per line in the tooltip.
            if (devices.All(device => device.FirmwareVersion == firstDevice.FirmwareVersion))
            {
                CurrentFirmware = firstDevice.FirmwareVersion;
                hasMultipleFirmwares = false;
            }
            else
            {
                var distinctFirmwareVersions = devices
                    .Select(device => device.FirmwareVersion)
                    .Distinct()
                    .OrderBy(version => version)
                    .ToList();

                hasMultipleFirmwares = true;
                CurrentFirmware = string.Join(", ", distinctFirmwareVersions);
                CurrentFirmwareToolTip = string.Join(Environment.NewLine, distinctFirmwareVersions);
            }

            // One device uses the singular resource text; more devices use the formatted text with
            // the count.
            NumberOfDevicesToolTip = DeviceCount > 1
                ? Resources.UpgradeDeviceModelViewModel_NumberOfDevicesToolTip.FormatUI(DeviceCount)
                : Resources.UpgradeDeviceModelViewModel_NumberOfDevicesToolTip_Single;

            // With 12 devices, the first 10 are listed as "address - MAC" lines, followed by a
            // line with "...".
            DevicesToolTip = string.Join(Environment.NewLine, devices.Take(MaxNumberOfDevicesInToolTip)
                .Select(d => "{0} - {1}".FormatUI(d.Address, d.MacAddress)));
            if (devices.Count() > MaxNumberOfDevicesInToolTip)
            {
                DevicesToolTip += Environment.NewLine + "...";
            }
        }

        public event EventHandler<EventArgs> IsCheckedChanged;

        public ProductType ProductType { get => Get<ProductType>(); private set => Set(value); }

        public string Model { get => Get<string>(); private set => Set(value); }

        public bool IsEnabled { get => Get<bool>(); private set => Set(value); }

        public bool IsChecked
        {
            get => Get<bool>();
            set
            {
                // Returning early on an unchanged value keeps IsCheckedChanged from firing when
                // nothing changed.
                if (IsChecked == value)
                    return;

                Set(value);

                OnIsCheckedChanged(EventArgs.Empty);
            }
        }

        public int DeviceCount { get => Get<int>(); private set => Set(value); }

        public string CurrentFirmware { get => Get<string>(); private set => Set(value); }

        public string NumberOfDevicesToolTip { get => Get<string>(); private set => Set(value); }

        public string DevicesToolTip { get => Get<string>(); private set => Set(value); }

        public string CurrentFirmwareToolTip { get => Get<string>(); private set => Set(value); }

        public IEnumerable<FirmwareViewModel> Firmwares
        {
            get => Get<IEnumerable<FirmwareViewModel>>();
            set
            {
                Set(value);
                IsEnabled = value.Any();
            }
        }

        public FirmwareViewModel SelectedFirmware
        {
            get => Get<FirmwareViewModel>();
            set
            {
                Set(value);
                // Selecting any firmware checks the row and clearing the selection unchecks it,
                // each through IsChecked's change event.
                IsChecked = value != null;
            }
        }

        /// <summary>
        /// True only when a firmware is selected, it was not added by the user, and it is first in
        /// the newest-first list.
        /// </summary>
        public bool HasNewestFirmwareSelected => SelectedFirmware != null
                                                 && !SelectedFirmware.Firmware.AddedByUser
                                                 && Firmwares.IndexOf(firmware => firmware == SelectedFirmware) == 0;

        public IEnumerable<ManageableDeviceDto> Devices => devices;

        public void SetIsCheckedIfNotLatestFirmware()
        {
            // With mixed current versions there is no single version to compare, so any selection
            // checks the row.
            if (hasMultipleFirmwares)
            {
                IsChecked = SelectedFirmware != null;
                return;
            }

            if (SelectedFirmware != null)
            {
                // CurrentFirmware is a single version here, not a joined list, so it can be
                // parsed. For example, current 1.2 with 1.3 selected checks the row, and 1.2
                // selected leaves it unchecked.
                var currentFirmwareVersion = new SoftwareVersion(CurrentFirmware);
                var selectedFirmwareVersion = new SoftwareVersion(SelectedFirmware.FirmwareVersion);

                IsChecked = selectedFirmwareVersion > currentFirmwareVersion;
            }
            else
            {
                IsChecked = false;
            }
        }

        /// <summary>
        /// Model, device count, current firmware and every offered firmware version are matched by
        /// filtering.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            var list = new List<object>
                {
                    Model,
                    DeviceCount,
                    CurrentFirmware
                };

            list.AddRange(Firmwares.Select(firmware => firmware.FirmwareVersion));

            return list.ToArray();
        }

        protected virtual void OnIsCheckedChanged(EventArgs e)
        {
            RaiseEvent(IsCheckedChanged, e);
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            handler?.Invoke(this, e);
        }
    }
}
