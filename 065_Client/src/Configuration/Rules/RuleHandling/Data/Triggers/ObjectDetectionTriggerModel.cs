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
    /// Represents the data structure for the object detection trigger.
    /// </summary>
    public class ObjectDetectionTriggerModel : TriggerModel, ICameraTrigger, IHysteresisTriggerModel
    {
        /// <summary>
        /// Used only to resolve the camera name shown in the description.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectDetectionTriggerModel"/> class.
        /// </summary>
        /// <param name="id">The id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The Server id.</param>
        public ObjectDetectionTriggerModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.ObjectDetection)
        {
            this.cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
            // New triggers default to a 10 second hysteresis. Clone, Copy and loaded models set
            // their own value after construction.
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
        /// Gets or sets the hysteresis of the object detection that triggered the rule.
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
                // The camera is looked up by number together with ServerId, so a camera number
                // only matches on this trigger's server.
                var cameraId = new CameraId(this.Camera, this.ServerId);
                var cameraName = this.cameraCacheService.FindCamera(cameraId);

                // A camera that is not cached gives a fixed missing-information text and a logged
                // warning rather than a name.
                if (cameraName == null)
                {
                    Log.Warn("Displaying incomplete data");
                    return Properties.Resources.ObjectDetectionTrigger_Description_MissingInformation;
                }

                var description = cameraName.Name;

                return string.Format(CultureInfo.InvariantCulture, Properties.Resources.ObjectDetectionDetection_Description, description);
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Device is a plain property, outside the Get/Set store, and must be listed here to
            // survive cloning. Id and Version are kept.
            var model = new ObjectDetectionTriggerModel(this.Id, this.Version, this.ServerId)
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
            // Null Id and Version make the copy a new record when saved. All other values match
            // Clone.
            var model = new ObjectDetectionTriggerModel(null, null, this.ServerId)
            {
                Camera = this.Camera,
                Device = this.Device,
                Hysteresis = this.Hysteresis,
            };

            return model;
        }
    }
}
