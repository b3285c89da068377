/*
 * Response of GetPlaybackStreamAsync: the path of a recorded stream and its transport protocol, in
 * the same shape as the live view response.
 */
using ExternalApi.PrirorioApi.Video.TransportProtocols.Dtos;

namespace ExternalApi.PrirorioApi.Video.Recordings.Dtos
{
    public class GetPlaybackStreamRspDto
    {
        public GetPlaybackStreamRspDto(string path, TransportProtocolDto transportProtocol)
        {
            Path = path;
            TransportProtocol = transportProtocol;
        }

        public string Path { get; }
        public TransportProtocolDto TransportProtocol { get; }
    }
}
