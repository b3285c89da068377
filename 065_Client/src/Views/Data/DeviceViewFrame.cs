/*
 * Shows a single device: the view frame holds a DeviceModel, takes its icon key from it, and falls
 * back to the general devices icon when none is set. Two frames count as the same when their
 * devices share Id, Version and ServerId. An update does not adopt the incoming model; it looks
 * the device up again in the device cache by the incoming device's Id and server.
 */
namespace Client.Views.Data
{
    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Prism;
    using Client.Common;
    using Client.Common.Cache.Devices;
    using Client.Management.Common.Devices;
    using Client.Themes.Svg;

    public class DeviceViewFrame : ViewFrame
    {
        public DeviceViewFrame()
            : base()
        {
        }

        public DeviceViewFrame(int? id, int? version, Telvonex.ClientCommunication.Servers.ServerId serverId)
            : base(id, version, serverId)
        {
        }

        public DeviceModel Device
        {
            get { return Get<DeviceModel>(); }
            set { Set(value); }
        }

        public override string IconTemplateKey => Device?.IconTemplateKey ?? DeviceIconKeys.Devices;

        public override string TelemetryName => "Device";

        public override ViewFrame CreateInstanceForClone()
        {
            return new DeviceViewFrame(Id, Version, ServerId);
        }

        /// <summary>
        /// The clone receives this frame's Device, while Id, Version and ServerId come from
        /// CreateInstanceForClone.
        /// </summary>
        public override void DeepCopy(ViewFrame clone)
        {
            ((DeviceViewFrame)clone).Device = Device;
        }

        public override bool IsSameViewFrame(ViewFrame viewFrame)
        {
            if (ReferenceEquals(this, viewFrame))
            {
                return true;
            }

            if (viewFrame is not DeviceViewFrame deviceViewFrame)
            {
                return false;
            }

            // Apart from the identity case above, a frame without a device never matches, not even
            // another frame without one.
            if (Device == null || deviceViewFrame.Device == null)
            {
                return false;
            }

            if (Device.Id != deviceViewFrame.Device.Id)
            {
                return false;
            }

            if (Device.Version != deviceViewFrame.Device.Version)
            {
                return false;
            }

            return Device.ServerId == deviceViewFrame.Device.ServerId;
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var deviceViewFrame = (DeviceViewFrame)model;
            var result = base.UpdateObject(deviceViewFrame, parameter);
            if (deviceViewFrame.Device != null)
            {
                var deviceId = new DeviceId(deviceViewFrame.Device.Id, deviceViewFrame.Device.ServerId);
                DeviceModel device = ServiceLocator.Get<IDeviceCacheService>().FindById(deviceId);
                // When the cache has no such device, the current Device is kept, so a cache miss
                // never clears it.
                Device = device ?? Device;
            }
            else
            {
                Log.Info("Updating DeviceViewFrame, device == null");
            }

            return result;
        }
    }
}
