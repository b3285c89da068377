/*
 * EAPOL versions for the 802.1X settings; None is the default value.
 */
namespace Client.Management.Certificates.GlobalSettings.Dot1X;

public enum EapolVersion
{
    None,
    One,
    Two
}
