/*
 * Represents a trigger fired by an event from a device, optionally tied to a camera. It carries
 * topic and subscription filters, a list of content filters, a display name and a stateful flag.
 * Its description prefers the camera's name from the per-server camera cache and falls back to the
 * device's name. The only public constructor takes a ServerId, so instances built outside this
 * class start with null Id and Version. Clone copies every setting into a new trigger, copying the
 * filter list but not its entries.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using Client.Common;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.ClientCommunication.Prism;

    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using Client.Configuration.Rules.RuleHandling.Data.Events;
    using Client.Properties;

    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.Services.RuleHandling.Triggers;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Represents the device event trigger domain model on the client.
    /// </summary>
    public class DeviceEventTriggerDO : TriggerDO, ICameraTrigger
    {
        /// <summary>
        /// These registrations are private, so outside code reaches the values only through the CLR
        /// properties.
        /// </summary>
        private static readonly DependencyProperty CameraProperty = DependencyProperty.Register("Camera", typeof(int?), typeof(DeviceEventTriggerDO));
        private static readonly DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(MinimalDeviceDto), typeof(DeviceEventTriggerDO));
        /// <summary>
        /// Five seconds is used until Hysteresis is set.
        /// </summary>
        private static readonly DependencyProperty HysteresisProperty = DependencyProperty.Register("Hysteresis", typeof(TimeSpan), typeof(DeviceEventTriggerDO), new PropertyMetadata(TimeSpan.FromSeconds(5.0d)));

        private readonly ICacheService cacheService;

        public DeviceEventTriggerDO(ServerId serverId)
            : this(null, null, serverId)
        {
        }

        private DeviceEventTriggerDO(int? id, int? version, ServerId serverId) : base(id, version, serverId, TriggerType.DeviceEvent)
        {
            // Filter starts as an empty list rather than null.
            this.Filter = new List<ContentFilterDO>();
            this.cacheService = ServiceLocator.Get<ICacheService>();
        }

        public int? Camera
        {
            get
            {
                return (int?)this.GetValue(CameraProperty);
            }
            set
            {
                this.SetValue(CameraProperty, value);
            }
        }

        public MinimalDeviceDto Device
        {
            get
            {
                return (MinimalDeviceDto)this.GetValue(DeviceProperty);
            }
            set
            {
                this.SetValue(DeviceProperty, value);
            }
        }

        public TimeSpan Hysteresis
        {
            get
            {
                return (TimeSpan)this.GetValue(HysteresisProperty);
            }
            set
            {
                this.SetValue(HysteresisProperty, value);
            }
        }

        public override string Description
        {
            get
            {
                // Device must be set before Description is read, since its Name is taken first.
                var description = this.Device.Name;
                if (this.Camera != null)
                {
                    // When the camera is found, its name replaces the device name; for example, a
                    // device "Door unit" with a cached camera "Gate" gives "Gate". When the camera
                    // is missing, the device name stays.
                    var camera = this.cacheService.GetCache<ICameraCache>(this.ServerId).FindById(new CameraId(this.Camera, this.ServerId));
                    if (camera != null)
                    {
                        description = camera.Name;
                    }
                }

                if (description == null)
                {
                    return Resources.DeviceEventTrigger_Description_MissingInformation;
                }
                else
                {
                    // The format receives the chosen name and NiceName; a null NiceName formats as
                    // empty text.
                    return string.Format(CultureInfo.InvariantCulture, Resources.DeviceEventTrigger_Description, description, NiceName);
                }
            }
        }

        public string NiceName { get; set; }
        public string TopicFilter { get; set; }
        public string SubscriptionFilter { get; set; }
        public IList<ContentFilterDO> Filter { get; set; }
        public bool IsStateful { get; set; }

        public override object Clone()
        {
            // The new list holds the same ContentFilterDO objects, so changing an entry through
            // one trigger shows in the other. A null Filter makes this List constructor throw
            // ArgumentNullException.
            var filter = new List<ContentFilterDO>(Filter);
            return new DeviceEventTriggerDO(ServerId) {Camera = Camera, Device = Device, Hysteresis = Hysteresis, SubscriptionFilter = SubscriptionFilter, TopicFilter = TopicFilter, Filter = filter, NiceName = NiceName, IsStateful = IsStateful };
        }
    }
}
