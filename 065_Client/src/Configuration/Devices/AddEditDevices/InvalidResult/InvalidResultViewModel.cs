using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.Network;
using Client.Common.UI.Converters;
using Client.Configuration.Devices.AddEditDevices.Validators;
using Client.Properties;
using System;
using System.Linq.Expressions;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    /// <summary>
    /// Represents a view model of a <see cref="DeviceOperationResult"/>.
    /// </summary>
    public class InvalidResultViewModel : SelectableItemViewModelBase, IFilterable
    {
        DeviceOperationResult result;
        WindowsClientApi.DeviceHandling.Devices.Obsolete.ConfigurableDeviceDto device;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidResultViewModel"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public InvalidResultViewModel(WindowsClientApi.DeviceHandling.Devices.Obsolete.ConfigurableDeviceDto device, DeviceOperationResult result)
        {
            // A missing device fails here, because every display property reads from it.
            if (device is null)
                throw new ArgumentNullException("device");

            this.result = result;
            this.device = device;

            // We need this for mapping back to the UI when connecting by MAC
            if (device.Id == null)
            {
                // The tag is written onto the passed device object itself. Matching by ClientTag
                // then works even though Id is null.
                device.ClientTag = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Gets the display address of this device.
        /// </summary>
        public Address DisplayAddress { get { return new Address(device.DeviceConnection.MainAddress); } }

        /// <summary>
        /// Gets the model of the device.
        /// </summary>
        public string Model { get { return device.Model; } }

        /// <summary>
        /// Gets the manufacturer of the device.
        /// </summary>
        public string Manufacturer { get { return device.Manufacturer; } }

        /// <summary>
        /// Gets the MAC address of the device.
        /// </summary>
        public string MacAddress { get { return device.MacAddress; } }

        /// <summary>
        /// Gets the result text as display in the UI.
        /// </summary>
        public string ResultText { get { return GetResultText(); } }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        internal DeviceOperationResult Result
        {
            get { return result; }
            set
            {
                // Setting an equal result raises no notification.
                if (result == value)
                    return;
                result = value;
                // ResultText is derived from Result, so bindings to it must be told of the change.
                OnPropertiesChanged(() => ResultText);
            }
        }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        internal WindowsClientApi.DeviceHandling.Devices.Obsolete.ConfigurableDeviceDto Device
        {
            get { return device; }
            set
            {
                // Null is rejected even when the current device is also unchanged. A new device
                // refreshes every bound property, since all of them read from it.
                Parameter.RequiresNotNull(value);
                if (device == value)
                    return;
                device = value;
                NotifyAllPropertiesChanged();
            }
        }

        #region IFilterable members

        /// <summary>
        /// Gets an array with all objects that the view model exposes to be filtered by.
        /// </summary>
        /// <returns>An array which contain all objects that the view model supports filtering by.</returns>
        public object[] GetFilterableObjects()
        {
            // Filtering covers address, model, manufacturer, MAC and the raw result.
            return new object[] { DisplayAddress, Model, Manufacturer, MacAddress, Result };
        }

        #endregion

        private string GetResultText()
        {
            var text = DeviceOperationResultToStringConverter.GetText(result, OperationTargetType.Device);
            // A result with no text for the Device target throws, so reading ResultText fails for
            // that result.
            if (text == null)
                throw new InvalidOperationException("Unsupported result: " + result);
            return text;
        }
    }
}
