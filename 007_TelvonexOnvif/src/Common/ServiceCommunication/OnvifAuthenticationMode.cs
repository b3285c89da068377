/*
 * Public auth choice; Digest is zero, so default(OnvifAuthenticationMode) means Digest.
 */
namespace Telvonex.Onvif.Common.ServiceCommunication {
    public enum OnvifAuthenticationMode {
        Digest,
        UserNameToken
    }
}
