/*
 * Three protocol modes; Unspecified is zero, so unset fields read as Unspecified.
 */
namespace Telvonex.Onvif.Common.ServiceCommunication {
    public enum OnvifProtocolMode {
        Unspecified,
        Http,
        Https
    }
}
