/*
 * Connection outcomes with fixed integer codes; Disconnected is zero, so it is the enum's default
 * value.
 */
namespace Lannetor.Component.Clients.Aam.Dto;
public enum ConnectionStatus
{
    Disconnected = 0,
    Connected = 1,
    Failed = 2,
    UnsupportedAcsVersion = 3,
    UnsupportedAamVersion = 4,
    UntrustedCertificate = 5,
    AamApiNotEnabled = 6,
    Unlicensed = 7
}
