using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Trigger that fires when a camera's object detection detects an object.
    /// </summary>
    [DataContract]
    public class ObjectDetectionTriggerDto : TriggerDto
    {
        [DataMember]
        public int? CameraId { get; set; }

        [DataMember]
        public int? DeviceId { get; set; }

        [DataMember]
        public TimeSpan Hysteresis { get; set; }

        public ObjectDetectionTriggerDto(int? id, int? version)
            : base(id, version, TriggerType.ObjectDetection)
        {
        }
    }
}
