using WindowsClientApi.Streaming.MediaStreaming;
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for the Record action.
    /// </summary>
    [DataContract]
    public class RecordActionDto : ActionDto
    {
        /// <summary>
        /// The id of the camera device to record from
        /// </summary>
        [DataMember]
        public int CameraId { get; set; }

        /// <summary>
        /// Determines the resolution level of the video that will be recorded
        /// </summary>
        [DataMember]
        public QualityLevel QualityLevel { get; set; }

        /// <summary>
        /// The video profile used for audio and framerate control
        /// </summary>
        [DataMember]
        public VideoProfileDto VideoProfile { get; set; }

        /// <summary>
        /// The amount of time that was actually recorded before the trigger time, or null if the default should be used.
        /// </summary>
        [DataMember]
        public TimeSpan? PreBuffer { get; set; }

        /// <summary>
        /// The amount of time that was actually recorded after the trigger time
        /// </summary> 
        [DataMember]
        public TimeSpan PostBuffer { get; set; }

        /// <summary>
        /// Creates an instance of <see cref="RecordActionDto"/>
        /// </summary>
        /// <param name="id">Id of the action. Null if not yet added to the database.</param>
        /// <param name="version">Version of the action. Null if not yet added to the database.</param>
        /// <param name="cameraId">Id of the record action camera</param>
        /// <param name="preBuffer">Optional prebuffer specifying how much video to include from before the rule is triggered. If null the default prebuffer is used.</param>
        /// <param name="postBuffer">Post buffer specifying how much video should be saved after the rule has been deactivated.</param>
        /// <param name="qualityLevel">Specifies the quality level of the recorded video. If null, the default is used</param>
        /// <param name="videoProfile">Can be null if audio is unset. Specifies the profile that defines the frame rate.</param>
        public RecordActionDto(int? id, int? version, int cameraId, QualityLevel qualityLevel, VideoProfileDto videoProfile, TimeSpan? preBuffer, TimeSpan postBuffer) 
            : base(id, version, ActionType.Record)
        {
            // CameraId is a plain int, not nullable, so every record action names a camera, and a
            // value of zero passes through unchanged.
            CameraId = cameraId;
            QualityLevel = qualityLevel;
            VideoProfile = videoProfile;
            // A null PreBuffer means the default pre-buffer. PostBuffer is not nullable, so it
            // always has an explicit value.
            PreBuffer = preBuffer;
            PostBuffer = postBuffer;
        }

        /// <summary>The event category given to the recording; null: none.</summary>
        [DataMember]
        public string EventCategoryId { get; set; }

        /// <summary>The longest the recording runs.</summary>
        [DataMember]
        public TimeSpan MaxDuration { get; set; }

        /// <summary>True: a bookmark is added where the recording starts.</summary>
        [DataMember]
        public bool CreateBookmarkOnRecord { get; set; }

        public RecordActionDto(int? id, int? version, int cameraId, QualityLevel qualityLevel, VideoProfileDto videoProfile, TimeSpan? preBuffer, TimeSpan postBuffer, string eventCategoryId, TimeSpan maxDuration, bool createBookmarkOnRecord)
            : this(id, version, cameraId, qualityLevel, videoProfile, preBuffer, postBuffer)
        {
            EventCategoryId = eventCategoryId;
            MaxDuration = maxDuration;
            CreateBookmarkOnRecord = createBookmarkOnRecord;
        }
    }
}
