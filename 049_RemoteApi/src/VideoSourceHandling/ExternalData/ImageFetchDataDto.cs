namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The image addresses of one component.
    /// </summary>
    [DataContract]
    public class ImageFetchDataDto : Dto
    {
        public ImageFetchDataDto(string componentId, IReadOnlyList<Uri> uris)
        {
            this.ComponentId = componentId;
            this.Uris = uris;
        }

        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public IReadOnlyList<Uri> Uris { get; set; }
    }
}
