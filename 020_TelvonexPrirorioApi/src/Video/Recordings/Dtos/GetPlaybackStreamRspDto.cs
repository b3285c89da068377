/*
 * Immutable reply of GetPlaybackStreamAsync, shaped like the live-view reply: a path string and a
 * TransportProtocolDto, both stored as given.
 */
using Telvonex.PrirorioApi.Video.TransportProtocols.Dtos;

namespace Telvonex.PrirorioApi.Video.Recordings.Dtos
{
    public class GetPlaybackStreamRspDto
    {
        public GetPlaybackStreamRspDto(string path,
                                       TransportProtocolDto transportProtocol)
        {
            Path = path;
            TransportProtocol = transportProtocol;
        }

        public string Path { get; }

        public TransportProtocolDto TransportProtocol { get; }
    }
}
