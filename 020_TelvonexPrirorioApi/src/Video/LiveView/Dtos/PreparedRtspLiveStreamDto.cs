/*
 * Wraps the Uri of an RTSP live stream in a data contract, set once through the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Telvonex.PrirorioApi.Video.LiveView.Dtos
{
    [DataContract]
    public class PreparedRtspLiveStreamDto
    {
        public PreparedRtspLiveStreamDto(Uri uri)
        {
            Uri = uri;
        }

        [DataMember]
        public Uri Uri { get; private set; }
    }
}
