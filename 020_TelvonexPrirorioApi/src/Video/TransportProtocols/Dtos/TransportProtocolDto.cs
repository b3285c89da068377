/*
 * Transport options for stream paths; RtspOverHttp, valued 1, is the only member.
 */
namespace Telvonex.PrirorioApi.Video.TransportProtocols.Dtos
{
    public enum TransportProtocolDto
    {
        RtspOverHttp = 1
    }
}
