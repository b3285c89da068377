using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.Cameras;
using System;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using Telvonex.Core.Logging;
    using System.Globalization;
    using Client.Common;

    /// <summary>
    /// Represents the data structure for the motion detection trigger.
    /// </summary>
    public class MotionDetectionTriggerModel : TriggerModel, ICameraTrigger, IHysteresisTriggerModel
    {
        /// <summary>
        /// Used only to look up the camera name for the description.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;

        /// <summary>
        /// Initializes a new instance of the <see cref="MotionDetectionTriggerModel"/> class.
        /// </summary>
        /// <param name="id">The id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The Server id.</param>
        public MotionDetectionTriggerModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.MotionDetection)
        {
            this.cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
            // New triggers start with a 10 second hysteresis. Loaded or cloned models overwrite it
            // after construction, as Clone and Copy do.
            this.Hysteresis = TimeSpan.FromSeconds(10);
        }

        /// <summary>
        /// Gets or sets the event source camera id.
        /// </summary>
        public int? Camera
        {
            get => this.Get<int?>("Camera");
            set => this.Set(value, "Camera");
        }

        /// <summary>
        /// Gets or sets the hysteresis of the motion detection that triggered the rule.
        /// </summary>
        public TimeSpan Hysteresis
        {
            get => this.Get<TimeSpan>("Hysteresis");
            set => this.Set(value, "Hysteresis");
        }

        /// <summary>
        /// Gets or sets the device ID.
        /// </summary>
        public int? Device { get; set; }

        /// <inheritdoc />
        public override string Description
        {
            get
            {
                // The id is scoped by ServerId, so equal camera numbers on different servers stay
                // distinct.
                var cameraId = new CameraId(this.Camera, this.ServerId);
                var cameraName = this.cameraCacheService.FindCamera(cameraId);

                // If the camera is missing from the cache, a fixed text is shown instead of a name
                // and a warning is logged.
                if (cameraName == null)
                {
                    Log.Warn("Displaying incomplete data");
                    return Properties.Resources.MDTrigger_Description_MissingInformation;
                }

                var description = cameraName.Name;

                return string.Format(CultureInfo.InvariantCulture, Properties.Resources.MotionDetection_Description, description);
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Device is a plain property, not stored through Set like Camera and Hysteresis, so it
            // has to be assigned here explicitly. Id and Version are kept.
            var model = new MotionDetectionTriggerModel(this.Id, this.Version, this.ServerId)
            {
                Camera = this.Camera,
                Device = this.Device,
                Hysteresis = this.Hysteresis,
            };

            return model;
        }

        /// <inheritdoc />
        public override object Copy()
        {
            // Same values as Clone, but with null Id and Version so the copy is saved as a new
            // trigger.
            var model = new MotionDetectionTriggerModel(null, null, this.ServerId)
            {
                Camera = this.Camera,
                Device = this.Device,
                Hysteresis = this.Hysteresis,
            };

            return model;
        }
    }
}
