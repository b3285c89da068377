/*
 * Active is zero, so default(RelayLogicalState) means Active, not Inactive.
 */
namespace Telvonex.Onvif.Devices {
    public enum RelayLogicalState {
        Active,
        Inactive
    }
}
