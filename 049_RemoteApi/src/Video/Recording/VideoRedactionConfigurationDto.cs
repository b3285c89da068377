namespace WindowsClientApi.Video.Recording
{
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// The redaction of an exported video: the background masking and the redaction boxes.
    /// </summary>
    [DataContract]
    public class VideoRedactionConfigurationDto
    {
        public VideoRedactionConfigurationDto(bool isVideoRedacted)
        {
            this.IsVideoRedacted = isVideoRedacted;
        }

        [DataMember]
        public bool IsVideoRedacted { get; set; }

        [DataMember]
        public MaskingEffect BackgroundMaskingEffect { get; set; }

        [DataMember]
        public Collection<BoundingBoxDto> BoundingBoxes { get; set; }
    }
}
