/*
 * Transport protocols a stream response may report.
 */
namespace ExternalApi.AcsApi.Video.TransportProtocols.Dtos
{
    public enum TransportProtocolDto
    {
        /// <summary>
        /// The default value 0 names no member.
        /// </summary>
        RtspOverHttp = 1
    }
}
