using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.Cameras;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using System.Globalization;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.Services.RuleHandling.Triggers;
    using System.Collections.ObjectModel;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Client.Common.Cameras.Data;
    using Client.Common;

    /// <summary>
    /// Represents the data structure for the system trigger.
    /// </summary>
    public class SystemTriggerModel : TriggerModel
    {
        /// <summary>
        /// Supplies camera names and per-server camera counts for the lost-connection text.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemTriggerModel"/> class.
        /// </summary>
        /// <param name="id">The id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The Server id.</param>
        public SystemTriggerModel(int? id, int? version, ServerId serverId) :
            base(id, version, serverId, TriggerType.System)
        {
            // Starts empty so the lost-connection text can enumerate CameraIds without a null
            // check.
            this.CameraIds = new Collection<int?>();
            this.cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rule shall trigger on recording errors.
        /// </summary>
        public bool OnRecordingError
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rule shall trigger on loss of connection.
        /// </summary>
        public bool OnLostConnection
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rule shall trigger when the storage is full.
        /// </summary>
        public bool OnDiskFull
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rule shall trigger when there is no contact with the storage.
        /// </summary>
        public bool OnNoContactWithDisk
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the rule shall trigger for all cameras.
        /// </summary>
        public bool OnSelectedAllCameras
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Gets or sets the camera id's.
        /// </summary>
        public Collection<int?> CameraIds
        {
            get => this.Get<Collection<int?>>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public override string Description
        {
            get
            {
                // Each enabled condition adds one line, always in this order: recording error,
                // full storage, no contact with storage, lost connection. With no condition
                // enabled the result is an empty string.
                var sb = new StringBuilder();

                // On recording error
                if (this.OnRecordingError)
                {
                    sb.AppendLine(Properties.Resources.SystemTrigger_OnRecordingError_Description);
                }

                // On full storage
                if (this.OnDiskFull)
                {
                    sb.AppendLine(Properties.Resources.SystemTrigger_OnFullStorage);
                }

                // On no contact with storage
                if (this.OnNoContactWithDisk)
                {
                    sb.AppendLine(Properties.Resources.SystemTrigger_OnNoContactWithNas);
                }

                // On lost connection
                if (this.OnLostConnection)
                {
                    // Only the lost-connection condition lists cameras.
                    var onLostConnection = this.BuildOnLostConnectionString();
                    sb.AppendLine(onLostConnection);
                }

                // TrimEnd removes the line break left by the last AppendLine.
                return sb.ToString().TrimEnd();
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Clone keeps Id and Version. Copy below passes null for both.
            var model = new SystemTriggerModel(this.Id, this.Version, this.ServerId)
            {
                OnLostConnection = this.OnLostConnection,
                OnDiskFull = this.OnDiskFull,
                OnNoContactWithDisk = this.OnNoContactWithDisk,
                CameraIds = this.CameraIds,
                OnSelectedAllCameras = this.OnSelectedAllCameras,
                OnRecordingError = this.OnRecordingError,
            };

            return model;
        }

        /// <inheritdoc />
        public override object Copy()
        {
            var model = new SystemTriggerModel(null, null, this.ServerId)
            {
                OnLostConnection = this.OnLostConnection,
                OnDiskFull = this.OnDiskFull,
                OnNoContactWithDisk = this.OnNoContactWithDisk,
                CameraIds = this.CameraIds,
                OnSelectedAllCameras = this.OnSelectedAllCameras,
                OnRecordingError = this.OnRecordingError,
            };

            return model;
        }

        /// <summary>
        /// Builds the camera part of the lost-connection line. With all cameras selected it is a
        /// count, otherwise a comma-separated list of the selected camera names. If this server has
        /// no cached cameras, the part stays empty and a warning is logged.
        /// </summary>
        private string BuildOnLostConnectionString()
        {
            StringBuilder builder = new StringBuilder();
            // Only cameras on this trigger's server are counted. For example, 3 cached cameras
            // here and 2 on another server gives 3.
            var numberOfCameras = this.cameraCacheService.CameraList.Count(c => c.ServerId == this.ServerId);
            if (this.cameraCacheService.CameraList.Any(c => c.ServerId == this.ServerId))
            {
                if (this.OnSelectedAllCameras)
                {
                    builder.Append(string.Format(CultureInfo.InvariantCulture, Properties.Resources.SystemTriggerDialog_All_Num_Cameras, numberOfCameras));
                }
                else
                {
                    // The counter starts at the number of selected ids and drops by one for each
                    // name written. A comma follows a name while the counter is still above zero.
                    // For example, ids 4 and 7, both cached, give "A, B".
                    int numberOfSelectedCameras = this.CameraIds.Count;

                    foreach (var cameraId in this.CameraIds)
                    {
                        // Null ids are skipped.
                        if (cameraId.HasValue)
                        {
                            var id = new CameraId(cameraId, this.ServerId);
                            var camera = this.cameraCacheService.FindCamera(id);
                            if (camera != null)
                            {
                                builder.Append(camera.Name);
                                numberOfSelectedCameras--;
                                if (numberOfSelectedCameras > 0)
                                {
                                    builder.Append(", ");
                                }
                            }
                            else
                            {
                                // A selected camera that is missing from the cache is left out of
                                // the list.
                                Log.Warn("Displaying incomplete data");
                            }
                        }
                    }
                }
            }
            else
            {
                Log.Warn("Displaying incomplete data");
            }

            // The builder itself is the format argument; string.Format calls its ToString.
            return string.Format(CultureInfo.InvariantCulture, Properties.Resources.SystemTrigger_OnLostConnection_Description, builder);
        }
    }
}
