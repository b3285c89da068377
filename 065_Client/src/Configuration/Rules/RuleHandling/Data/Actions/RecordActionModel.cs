using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// Rule action that starts recording. It also serves as a recording profile, compared by its
    /// settings.
    /// </summary>
    public class RecordActionModel : ActionModel
    {
        public RecordActionModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.StartRecording)
        {
            // Defaults for a new action are a 5 s pre-buffer, a 10 s post-buffer and a zero
            // maximum duration.
            PreBuffer = TimeSpan.FromSeconds(5);
            PostBuffer = TimeSpan.FromSeconds(10);
            MaxDuration = TimeSpan.FromMinutes(0);
        }

        /// <summary>
        /// Gets or sets the preBuffer.
        /// </summary>
        /// <value>The preBuffer.</value>
        public TimeSpan PreBuffer
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the postBuffer.
        /// </summary>
        /// <value>The postBuffer.</value>
        public TimeSpan PostBuffer
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the max duration.
        /// </summary>
        /// <value>The max duration.</value>
        public TimeSpan MaxDuration
        {
            get { return Get<TimeSpan>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the create bookmark on record.
        /// </summary>
        /// <value>The create bookmark on record.</value>
        public bool CreateBookmarkOnRecord
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the camera id.
        /// </summary>
        /// <value>The camera id.</value>
        public int? CameraId { get; set; }

        /// <summary>
        /// Gets or sets the name of the camera.
        /// </summary>
        /// <value>The name of the camera.</value>
        public String CameraName { get; set; }

        /// <summary>
        /// Gets or sets the quality level.
        /// </summary>
        /// <value>The quality level.</value>
        public QualityLevel QualityLevel { get; set; }

        /// <summary>
        /// Gets or sets the event category id.
        /// </summary>
        /// <value>The event category id.</value>
        public string EventCategoryId { get; set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public override string Description
        {
            get
            {
                // CameraName is shown as stored and is not looked up from CameraId.
                return string.Format(CultureInfo.CurrentCulture,
                    global::Client.Properties.Resources.RuleHandling_RecordDescription, CameraName);
            }
        }

        /// <summary>
        /// Gets the valid.
        /// </summary>
        /// <value>The valid.</value>
        public override bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new RecordActionModel(Id, Version, ServerId)
            {
                PreBuffer = PreBuffer,
                PostBuffer = PostBuffer,
                CameraId = CameraId,
                CameraName = CameraName,
                QualityLevel = QualityLevel,
                EventCategoryId = EventCategoryId,
                MaxDuration = MaxDuration,
                CreateBookmarkOnRecord = CreateBookmarkOnRecord
            };
        }

        /// <summary>
        /// Copy this instance as a new.
        /// </summary>
        /// <returns></returns>
        public override object Copy()
        {
            return new RecordActionModel(null, null, ServerId)
            {
                PreBuffer = PreBuffer,
                PostBuffer = PostBuffer,
                CameraId = CameraId,
                CameraName = CameraName,
                QualityLevel = QualityLevel,
                EventCategoryId = EventCategoryId,
                MaxDuration = MaxDuration,
                CreateBookmarkOnRecord = CreateBookmarkOnRecord
            };
        }

        /// <summary>
        /// Compares only quality, buffers, maximum duration and the bookmark flag. Camera, camera
        /// name, event category, Id and Version are ignored, so actions on different cameras can
        /// match.
        /// </summary>
        internal bool EqualsConfiguration(RecordActionModel other)
        {
            return QualityLevel == other.QualityLevel &&
                   PostBuffer == other.PostBuffer &&
                   PreBuffer == other.PreBuffer &&
                   MaxDuration == other.MaxDuration &&
                   CreateBookmarkOnRecord == other.CreateBookmarkOnRecord;
        }

        /// <summary>
        /// Returns the first profile with the same configuration. Returns null when none matches,
        /// including for an empty list.
        /// </summary>
        internal RecordActionModel GetIdentical(ObservableCollection<RecordActionModel> profiles)
        {
            return profiles.FirstOrDefault(EqualsConfiguration);
        }

        /// <summary>
        /// True when no profile matches. A list that holds this instance always matches it, so that
        /// list never counts as unique.
        /// </summary>
        internal bool IsUnique(ObservableCollection<RecordActionModel> profiles)
        {
            return GetIdentical(profiles) == null;
        }
    }
}
