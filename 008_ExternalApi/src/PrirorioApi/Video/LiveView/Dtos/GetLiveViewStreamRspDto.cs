/*
 * Response of GetLiveViewStreamAsync: a stream path string plus its transport protocol, whose only
 * defined value is RTSP over HTTP.
 */
using ExternalApi.PrirorioApi.Video.TransportProtocols.Dtos;

namespace ExternalApi.PrirorioApi.Video.LiveView.Dtos
{
    public class GetLiveViewStreamRspDto
    {
        public GetLiveViewStreamRspDto(string path, TransportProtocolDto transportProtocol)
        {
            Path = path;
            TransportProtocol = transportProtocol;
        }

        public string Path { get; }
        public TransportProtocolDto TransportProtocol { get; }
    }
}
