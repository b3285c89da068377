using System.Xml.Serialization;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.Management.Common.Devices;
using Telvonex.ClientCommunication.Prism;
using Client.Themes.Svg;

namespace Client.Views.Data
{
    /// <summary>
    /// Represents a loaded auxilliary device view.
    /// </summary>
    public class AuxDeviceViewFrame : ViewFrame
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuxDeviceViewFrame"/> class.
        /// </summary>
        public AuxDeviceViewFrame()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuxDeviceViewFrame"/> class.
        /// </summary>
        /// <param name="id">The primary key.</param>
        /// <param name="version">The version.</param>
        /// <param name="serverId">The server id.</param>
        public AuxDeviceViewFrame(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        public DeviceModel Device
        {
            get
            {
                // Stored through the base Get/Set so changes go through the shared property store.
                return this.Get<DeviceModel>(nameof(this.Device));
            }

            set
            {
                this.Set(value, nameof(this.Device));
            }
        }

        public override string IconTemplateKey => Device?.IconTemplateKey ?? DeviceIconKeys.Devices;

        public override string TelemetryName => "Aux device";

        /// <inheritdoc/>
        public override ViewFrame CreateInstanceForClone()
        {
            // The clone keeps the id, version and server id; DeepCopy fills in the rest.
            return new AuxDeviceViewFrame(this.Id, this.Version, this.ServerId);
        }
        
        /// <summary>
        /// Copies the data to its clone.
        /// </summary>
        /// <param name="clone">The cloned object.</param>
        public override void DeepCopy(ViewFrame clone)
        {
            var cloned = (AuxDeviceViewFrame)clone;
            // The device reference is shared with the clone, not copied.
            cloned.Device = this.Device;
        }

        /// <summary>
        /// Nothing to connect: the device is resolved from the device cache.
        /// </summary>
        internal override void Connect(ViewFrameList viewFrameList)
        {
        }

        /// <inheritdoc/>
        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var auxDevice = (AuxDeviceViewFrame)model;

            // Base fields are updated first; the device is then resolved separately.
            var result = base.UpdateObject(auxDevice, parameter);

            if (auxDevice.Device != null)
            {
                DeviceId deviceId = new DeviceId(auxDevice.Device.Id, auxDevice.Device.ServerId);
                var deviceService = ServiceLocator.Get<IDeviceCacheService>();
                // The cached device is preferred so the frame shares the client's current device
                // instance, matched by id and server.
                var cachedDevice = deviceService.FindById(deviceId);

                // If the device is not in the cache, the incoming device is used.
                this.Device = cachedDevice ?? auxDevice.Device;
            }
            else
            {
                Log.Info("Updating AuxDeviceViewFrame, device == null");
            }

            return result;
        }
    }
}
