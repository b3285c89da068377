using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ConnectedServices.Dtos
{
    /// <summary>
    /// An address of a connected (cloud) service page, as the server knows it.
    /// </summary>
    [DataContract]
    public class ConnectedServicesUrlDto
    {
        public ConnectedServicesUrlDto(Uri url)
        {
            Url = url;
        }

        [DataMember]
        public Uri Url { get; private set; }
    }
}
