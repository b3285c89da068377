using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>Transfer Object keeping information about a Motion Detection trigger </summary>
    [DataContract]
    public class MotionDetectionTriggerDto : TriggerDto
    {
        #region Private fields

        /// <summary>
        /// Unlike IOTriggerDto, the constructor sits below the properties here, but the contract
        /// members are still only these private fields plus DeviceId.
        /// </summary>
        [DataMember]
        private int? cameraId;
        [DataMember]
        private TimeSpan hysteresis;

        #endregion Private fields

        #region Public properties

        /// <summary>
        /// The id of the camera where motion should be triggered from. This should correspond to a 
        /// media device id from the image service.
        /// </summary>
        public int? CameraId
        {
            // CameraId and DeviceId are separate serialized members, and this type never keeps
            // them in step. A sender that sets only one leaves the other null.
            get { return cameraId; }
            set { cameraId = value; }
        }

        /// <summary>
        /// The id of the device where motion should be triggered from. This should correspond to a 
        /// media device id or an io device id from the image service.
        /// </summary>
        [DataMember]
        public int? DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the hysteresis on the rule. This determines the timespan where the rule is 
        /// guaranteed to stay active once triggered, and if un-triggered returning to inactive.
        /// </summary>
        public TimeSpan Hysteresis
        {
            // As with the IO trigger, the value is not validated, so zero means no hold time if
            // the receiver takes it literally.
            get { return hysteresis; }
            set { hysteresis = value; }
        }

        #endregion Public properties

        /// <summary> Creates a new instance of <see cref="MotionDetectionTriggerDto"/> </summary>
        /// <param name="id">Id of the trigger. Null if not yet added to the database.</param>
        /// <param name="version">Version of the trigger. Null if not yet added to the database.</param>
        public MotionDetectionTriggerDto(int? id, int? version) : base(id, version, TriggerType.MotionDetection)
        {
        }
    }
}
