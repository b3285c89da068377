/*
 * EAP versions, where None takes the default enum value of zero.
 */
namespace Client.Management.Certificates.GlobalSettings.Dot1X {
    public enum EapVersion {
        None,
        One = 1,
        Two = 2
    }
}
