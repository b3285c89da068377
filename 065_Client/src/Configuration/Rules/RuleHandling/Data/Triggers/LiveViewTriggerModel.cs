using System;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.Cameras;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using Telvonex.Core.Logging;
    using System.Globalization;
    using Client.Common;

    /// <summary>
    /// Represents the data structure for the live view trigger.
    /// </summary>
    public class LiveViewTriggerModel : TriggerModel, ICameraTrigger
    {
        /// <summary>
        /// Resolved once per instance from the service locator and used only to look up the camera
        /// name for the description.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveViewTriggerModel"/> class.
        /// </summary>
        /// <param name="id">The id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The Server id.</param>
        public LiveViewTriggerModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.LiveView)
        {
            this.cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveViewTriggerModel"/> class.
        /// </summary>
        /// <param name="serverId">The Server id.</param>
        public LiveViewTriggerModel(ServerId serverId)
            : this(null, null, serverId)
        {
        }

        /// <inheritdoc />
        public override string Description
        {
            get
            {
                // The id is scoped by ServerId, so the same camera number on another server counts
                // as a different camera.
                var cameraId = new CameraId(this.Camera, this.ServerId);
                var cameraName = this.cameraCacheService.FindCamera(cameraId);

                // If the camera is not in the cache, a fixed fallback text is shown instead of a
                // name and a warning is logged.
                if (cameraName == null)
                {
                    Log.Warn("Displaying incomplete data");
                    return Properties.Resources.LiveView_Description_Missing;
                }

                var description = cameraName.Name;

                return string.Format(CultureInfo.InvariantCulture, Properties.Resources.LiveView_Description, description);
            }
        }

        /// <summary>
        /// Gets or sets the event source camera id.
        /// </summary>
        public int? Camera
        {
            get => this.Get<int?>("Camera");
            set => this.Set(value, "Camera");
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Clone keeps Id and Version so the result still refers to the same stored record.
            // Copy below passes null for both so it is saved as a new one.
            var model = new LiveViewTriggerModel(this.Id, this.Version, this.ServerId)
            {
                Camera = this.Camera,
            };

            return model;
        }

        /// <inheritdoc />
        public override object Copy()
        {
            var model = new LiveViewTriggerModel(null, null, this.ServerId)
            {
                Camera = this.Camera,
            };

            return model;
        }
    }
}
