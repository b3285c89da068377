namespace WindowsClientApi.Video.Recording
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// One redaction box of an export: its masking and its key frames; HasEndPoint when it stops before the end.
    /// </summary>
    [DataContract]
    public class BoundingBoxDto
    {
        public BoundingBoxDto(int id, MaskingEffect maskingEffect, bool hasEndPoint)
        {
            this.Id = id;
            this.MaskingEffect = maskingEffect;
            this.HasEndPoint = hasEndPoint;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public MaskingEffect MaskingEffect { get; set; }

        [DataMember]
        public bool HasEndPoint { get; set; }

        [DataMember]
        public IList<KeyFrameDto> KeyFrames { get; set; }
    }
}
