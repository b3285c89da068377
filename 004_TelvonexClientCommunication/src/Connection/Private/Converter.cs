/*
 * Maps a protocol type and a gateway flag onto a communication type. The gateway flag overrides
 * the protocol, so Http with the flag set gives TcpViaApiGateway. Unknown protocol values fail
 * with an assertion exception.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.Common.Remoting;

namespace Telvonex.ClientCommunication.Connection.Private;

internal static class Converter
{
    public static CommunicationType ToCommunicationType(ProtocolType protocolType, bool isRoutedViaApiGateway)
    {
        if (isRoutedViaApiGateway)
        {
            return CommunicationType.TcpViaApiGateway;
        }

        switch (protocolType)
        {
            case ProtocolType.Http:
                return CommunicationType.Http;
            case ProtocolType.Tcp:
                return CommunicationType.Tcp;
            default:
                throw Asserter.FailException("Unknown protocol type: {0}", protocolType);
        }
    }
}
