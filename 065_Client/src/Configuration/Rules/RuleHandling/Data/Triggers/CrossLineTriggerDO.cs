/*
 * Represents a crossline analytics trigger bound to a camera by id, with a device id and a
 * hysteresis time. Its description looks up the camera's name in the per-server camera cache,
 * which is obtained through the service locator when the object is built. Clone copies the camera,
 * device and hysteresis into a new trigger for the same server.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using Client.Common;
    using System;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Prism;

    using CA.Core.Text.FormattingTools;

    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using Client.Properties;

    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.Services.RuleHandling.Triggers;

    /// <summary>
    /// Represents the crossline trigger client domain model (DO).
    /// </summary>
    public class CrossLineTriggerDO : TriggerDO, ICameraTrigger
    {
        public static readonly DependencyProperty CameraProperty = DependencyProperty.Register("Camera", typeof(int?), typeof(CrossLineTriggerDO));
        /// <summary>
        /// Five seconds is used until Hysteresis is set.
        /// </summary>
        public static readonly DependencyProperty HysteresisProperty = DependencyProperty.Register("Hysteresis", typeof(TimeSpan), typeof(CrossLineTriggerDO), new PropertyMetadata(TimeSpan.FromSeconds(5.0d)));
        private readonly ICacheService cacheService;

        public CrossLineTriggerDO(ServerId serverId)
            : this(null, null, serverId)
        {
        }

        public CrossLineTriggerDO(int? id, int? version, ServerId serverId) : base(id, version, serverId, TriggerType.AnalyticsCrossline)
        {
            // The cache service must be registered with ServiceLocator before any instance is
            // created, since the constructor resolves it.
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

        /// <summary>
        /// A plain property, unlike Camera, so it is not part of the dependency property system.
        /// </summary>
        public int? Device { get; set; }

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
                // The null-conditional gives null when the camera is not in the cache, which leads
                // to the missing-data text below.
                var cameraName = this.cacheService.GetCache<ICameraCache>(this.ServerId).FindById(new CameraId(this.Camera, this.ServerId))?.Name;
                if (cameraName == null)
                {
                    Log.Warn("Displaying incomplete data");
                    return Resources.CrossLineTrigger_Description_Missing;
                }
                return StringFormat.CurrentCulture(Resources.CrossLineTrigger_Description, cameraName);
            }
        }

        public override object Clone()
        {
            // The copy goes through the ServerId-only constructor, so it has null Id and Version.
            return new CrossLineTriggerDO(ServerId) {Camera = this.Camera, Device = this.Device, Hysteresis = this.Hysteresis};
        }
    }
}
