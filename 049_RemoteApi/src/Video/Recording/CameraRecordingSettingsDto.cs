/*
 * Carries one camera's recording rules, with one RuleDto per trigger kind, plus whether the camera
 * can be configured. The two public constructors fill different parts: one sets the rules and the
 * other only the configurable flag.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using WindowsClientApi.Services.RuleHandling;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class CameraRecordingSettingsDto : Dto
    {
        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public RuleDto Continuous { get; set; }

        [DataMember]
        public RuleDto Manual { get; set; }

        [DataMember]
        public RuleDto MotionDetection { get; set; }

        [DataMember]
        public bool IsCameraConfigurable { get; set; }

        /// <summary>The camera's object detection recording rule, if any.</summary>
        [DataMember]
        public RuleDto ObjectDetection { get; set; }

        /// <summary>
        /// IsCameraConfigurable stays false and ObjectDetection stays null unless they are set
        /// afterwards.
        /// </summary>
        public CameraRecordingSettingsDto(int cameraId, RuleDto continuous, RuleDto manual, RuleDto motionDetection)
        {
            CameraId = cameraId;
            Continuous = continuous;
            Manual = manual;
            MotionDetection = motionDetection;
        }

        /// <summary>
        /// All four rules stay null here.
        /// </summary>
        public CameraRecordingSettingsDto(int cameraId, bool isCameraConfigurable)
        {
            CameraId = cameraId;
            IsCameraConfigurable = isCameraConfigurable;
        }

        private CameraRecordingSettingsDto()
        {
        }
    }
}
