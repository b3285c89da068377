/*
 * Monostable is zero and therefore the default RelayMode value.
 */
namespace Telvonex.Onvif.Devices {
    public enum RelayMode {
        Monostable,
        Bistable
    }
}
