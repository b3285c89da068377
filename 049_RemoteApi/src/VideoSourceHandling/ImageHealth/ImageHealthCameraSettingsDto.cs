using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.ImageHealth
{
    /// <summary>
    /// For each image problem a camera's image health application detects: whether it raises an alarm and whether it
    /// notifies mobile devices.
    /// </summary>
    [DataContract]
    public class ImageHealthCameraSettingsDto
    {
        [DataMember]
        public bool BlockRaiseAlarmEnabled { get; set; }

        [DataMember]
        public bool BlockMobileNotificationEnabled { get; set; }

        [DataMember]
        public bool BlurRaiseAlarmEnabled { get; set; }

        [DataMember]
        public bool BlurMobileNotificationEnabled { get; set; }

        [DataMember]
        public bool RedirectRaiseAlarmEnabled { get; set; }

        [DataMember]
        public bool RedirectMobileNotificationEnabled { get; set; }

        [DataMember]
        public bool UnderExposureRaiseAlarmEnabled { get; set; }

        [DataMember]
        public bool UnderExposureMobileNotificationEnabled { get; set; }
    }
}
