/*
 * Holds a trigger that fires on motion from one camera, given as a nullable camera number on the
 * trigger's server, with a hysteresis time. Description looks the camera up in the server's camera
 * cache to show its name. When the camera is not found, it logs a warning and shows a fallback
 * text.
 */
using Client.Common;
using System;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using WindowsClientApi.Services.RuleHandling.Triggers;
using Client.Properties;
using System.Globalization;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public class MotionDetectionTriggerDO : TriggerDO, ICameraTrigger
    {
        private readonly ICacheService cacheService;

        public MotionDetectionTriggerDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.MotionDetection)
        {
            // The cache service is resolved once when the object is built, so ServiceLocator must
            // already provide ICacheService at that point.
            cacheService = ServiceLocator.Get<ICacheService>();
        }

        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register("Camera", typeof(int?), typeof(MotionDetectionTriggerDO), null);

        /// <summary>
        /// Hysteresis defaults to five seconds when it is never set.
        /// </summary>
        public static readonly DependencyProperty HysteresisProperty =
            DependencyProperty.Register("Hysteresis", typeof(TimeSpan), typeof(MotionDetectionTriggerDO), new PropertyMetadata(TimeSpan.FromSeconds(5)));

        public int? Camera
        {
            get
            {
                return (int?)GetValue(CameraProperty);
            }
            set
            {
                SetValue(CameraProperty, value);
            }
        }

        public TimeSpan Hysteresis
        {
            get
            {
                return (TimeSpan)GetValue(HysteresisProperty);
            }
            set
            {
                SetValue(HysteresisProperty, value);
            }
        }

        /// <summary>
        /// Device is a plain property with no change notification, but Clone still copies it.
        /// </summary>
        public int? Device { get; set; }

        public override string Description
        {
            get
            {
                // The camera is looked up on every read, so the text follows the current cache
                // contents. A null Camera is still passed to CameraId.
                var camera = cacheService.GetCache<ICameraCache>(ServerId).FindById(new CameraId(Camera, ServerId));

                if (camera == null)
                {
                    // A missing camera gives fallback text instead of throwing, so lists of rules
                    // still render.
                    Log.Warn("Displaying incomplete data");
                    return Resources.MDTrigger_Description_MissingInformation;
                }

                string cameraName = camera.Name;

                return string.Format(CultureInfo.InvariantCulture, Resources.MotionDetection_Description, cameraName);
            }
        }

        public override object Clone()
        {
            // All value fields are copied, including Version, so the copy matches the stored
            // trigger.
            return new MotionDetectionTriggerDO(Id, Version, ServerId) { Camera = Camera, Device = Device, Hysteresis = Hysteresis };
        }
    }
}
