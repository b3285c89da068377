/*
 * Immutable response to a playback stream request, pairing a stream path with its transport
 * protocol, shaped the same as the live-view response.
 */
using ExternalApi.AcsApi.Video.TransportProtocols.Dtos;

namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public class GetPlaybackStreamRspDto
    {
        public GetPlaybackStreamRspDto(
            string path,
            TransportProtocolDto transportProtocol)
        {
            Path = path;
            TransportProtocol = transportProtocol;
        }

        public string Path { get; }
        public TransportProtocolDto TransportProtocol { get; }
    }
}
