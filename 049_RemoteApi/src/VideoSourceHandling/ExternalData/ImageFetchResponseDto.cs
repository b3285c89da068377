namespace WindowsClientApi.VideoSourceHandling.ExternalData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// The outcome of fetching one image: its data and type, or the error.
    /// </summary>
    [DataContract]
    public class ImageFetchResponseDto : Dto
    {
        [DataMember]
        public string ComponentId { get; set; }

        [DataMember]
        public Uri AbsoluteUri { get; set; }

        [DataMember]
        public bool IsImageFetchSuccessful { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public byte[] ImageData { get; set; }

        [DataMember]
        public string MimeType { get; set; }
    }
}
