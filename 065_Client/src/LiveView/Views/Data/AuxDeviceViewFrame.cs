/*
 * Holds one device model as a view frame and keeps it resolved against the shared device cache.
 * Device is stored through the base class's Get and Set, keyed by the property name. Clone builds
 * a new frame with the same id, version and server, then copies state through UpdateObject.
 * UpdateObject prefers the cache's instance of a device over the copy it is given. Connect does
 * nothing.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.LiveView.Views.Data;
using Client.Management.Common.Devices;
using System;

namespace Client.LiveView.Views.Data
{
    public class AuxDeviceViewFrame : ViewFrame
    {
        public AuxDeviceViewFrame()
        {
        }

        public AuxDeviceViewFrame(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        public DeviceModel Device
        {
            get
            {
                return Get<DeviceModel>(nameof(Device));
            }
            set
            {
                Set(value, nameof(Device));
            }
        }

        public override object Clone()
        {
            var viewFrame = new AuxDeviceViewFrame(Id, Version, ServerId);
            // Copies the base state and resolves Device through the cache, so the clone may hold
            // the cached device rather than this frame's own instance.
            viewFrame.UpdateObject(this);
            return viewFrame;
        }

        internal override void Connect(ViewFrameList viewFrameList)
        {
            // Nothing to connect for aux camera view frame yet.
        }

        protected override bool UpdateObject(DatabaseModel model)
        {
            // Throws InvalidCastException if given any other model type, so callers must pass an
            // AuxDeviceViewFrame.
            var viewFrame = (AuxDeviceViewFrame)model;
            var changed = base.UpdateObject(viewFrame);

            if (viewFrame.Device != null)
            {
                // The lookup key combines the device's id with its server id, not the id alone.
                DeviceId deviceId = new DeviceId(viewFrame.Device.Id, viewFrame.Device.ServerId);
                IDeviceCacheService deviceCache = ServiceLocator.Get<IDeviceCacheService>();
                DeviceModel device = deviceCache.FindById(deviceId);

                // If the cache has no entry, the incoming device is used; the returned changed flag
                // ignores this device swap.
                Device = device ?? viewFrame.Device;
            }
            else
            {
                // When the incoming device is null, the current Device is left as it was and only
                // a log entry is written.
                Log.Info("Updating AuxDeviceViewFrame, device == null");
            }

            return changed;
        }
    }
}
