namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// Images to fetch through one server, grouped by the component that serves them.
    /// </summary>
    [DataContract]
    public class ImageFetchRequestDto : Dto
    {
        public ImageFetchRequestDto(Guid serverId, IReadOnlyList<ImageFetchDataDto> imageFetchData) : base(serverId)
        {
            this.ImageFetchData = imageFetchData;
        }

        [DataMember]
        public IReadOnlyList<ImageFetchDataDto> ImageFetchData { get; set; }
    }
}
