using System.Linq.Expressions;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.Network;
using Client.Common.UI.Converters;
using Client.Configuration.Devices.AddEditDevices.Validators;
using Client.Properties;
using System;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices.InvalidResult
{
    /// <summary>
    /// Represents a view model of a <see cref="DeviceOperationResult"/>.
    /// </summary>
    public class InvalidAuxResultViewModel : SelectableItemViewModelBase, IFilterable
    {
        DeviceOperationResult result;
        AuxDevice auxDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidAuxResultViewModel"/> class.
        /// </summary>
        /// <param name="auxDevice">The auxDevice.</param>
        public InvalidAuxResultViewModel(AuxDevice auxDevice, DeviceOperationResult result)
        {
            // The device is required, because every display property reads from it.
            Parameter.RequiresNotNull(auxDevice);

            this.result = result;
            this.auxDevice = auxDevice;

            // We need this for mapping back to the UI when connecting by MAC
            if (auxDevice.Id == null)
            {
                // The tag is written onto the passed device object itself. GetViewModelOf matches
                // on ClientTag before Id or address.
                auxDevice.ClientTag = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Gets the display name of this aux device.
        /// </summary>
        public string Name { get { return auxDevice.Name; } }

        /// <summary>
        /// Gets the display address of this aux device.
        /// </summary>
        public Address DisplayAddress { get { return new Address(auxDevice.DeviceConnection.MainAddress); } }

        /// <summary>
        /// Gets the model of the aux device.
        /// </summary>
        public string Model { get { return auxDevice.Model; } }

        /// <summary>
        /// Gets the MAC address of the aux device.
        /// </summary>
        public string MacAddress { get { return auxDevice.MacAddress; } }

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

        internal AuxDevice AuxDevice
        {
            get { return auxDevice; }
            set
            {
                // Null is rejected even when the current device is also unchanged. A new device
                // refreshes every bound property, since all of them read from it.
                Parameter.RequiresNotNull(value);
                if (auxDevice == value)
                    return;
                auxDevice = value;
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
            // Filtering covers address, model, MAC and the raw result, but not Name.
            return new object[] { DisplayAddress, Model, MacAddress, Result };
        }

        #endregion

        private string GetResultText()
        {
            var text = DeviceOperationResultToStringConverter.GetText(result, Common.UI.Converters.OperationTargetType.Device);
            // A result with no text for the Device target throws, so reading ResultText fails for
            // that result.
            if (text == null)
                throw new InvalidOperationException("Unsupported result: " + result);
            return text;
        }
    }
}
