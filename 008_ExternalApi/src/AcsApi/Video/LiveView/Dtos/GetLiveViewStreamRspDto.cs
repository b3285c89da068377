/*
 * Immutable response to a live-view stream request, pairing a stream path with its transport
 * protocol.
 */
using ExternalApi.AcsApi.Video.TransportProtocols.Dtos;

namespace ExternalApi.AcsApi.Video.LiveView.Dtos
{
    public class GetLiveViewStreamRspDto
    {
        /// <summary>
        /// Both values are stored as given, with no checks.
        /// </summary>
        public GetLiveViewStreamRspDto(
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
