namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The outcome of one exported recording or snapshot: camera, range, whether redacted, and the parameters
    /// (such as the file path) its message names.
    /// </summary>
    [DataContract]
    public class ExportResultInformationDto
    {
        public ExportResultInformationDto(ExportResult exportResult, string cameraName = null, DateTime? startTime = null, DateTime? stopTime = null, bool? isVideoRedacted = null, params object[] parameters)
        {
            this.ExportResult = exportResult;
            this.CameraName = cameraName;
            this.StartTime = startTime;
            this.StopTime = stopTime;
            this.IsVideoRedacted = isVideoRedacted;
            this.Parameters = parameters;
        }

        [DataMember]
        public ExportResult ExportResult { get; set; }

        [DataMember]
        public string CameraName { get; set; }

        [DataMember]
        public DateTime? StartTime { get; set; }

        [DataMember]
        public DateTime? StopTime { get; set; }

        [DataMember]
        public bool? IsVideoRedacted { get; set; }

        [DataMember]
        public object[] Parameters { get; set; }
    }
}
