/*
 * Two idle states; Open is zero and thus the default.
 */
namespace Telvonex.Onvif.Devices {
    public enum RelayIdleState {
        Open,
        Closed
    }
}
