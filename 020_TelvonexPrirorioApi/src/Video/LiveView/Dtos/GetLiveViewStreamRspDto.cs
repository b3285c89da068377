/*
 * Immutable reply of GetLiveViewStreamAsync: a path string plus a TransportProtocolDto, whose enum
 * has the single member RtspOverHttp; both are stored as given.
 */
using Telvonex.PrirorioApi.Video.TransportProtocols.Dtos;

namespace Telvonex.PrirorioApi.Video.LiveView.Dtos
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
