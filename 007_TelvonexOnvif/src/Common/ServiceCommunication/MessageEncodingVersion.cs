/*
 * Internal encoding choice; Soap12 is zero, so it is the default.
 */
namespace Telvonex.Onvif.Common.ServiceCommunication {
    enum MessageEncodingVersion {
        Soap12,
        Soap12WsAddressing10
    }
}
