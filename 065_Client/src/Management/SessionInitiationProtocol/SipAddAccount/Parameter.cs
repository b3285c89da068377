/*
 * Enumerates eleven SIP account settings, from Enabled and IsDefault through Registrar and
 * TransportMode.
 */
namespace Client.Management.SessionInitiationProtocol.SipAddAccount
{
    public enum Parameter
    {
        Enabled,
        IsDefault,
        AutoAnswerEnabled,
        Name,
        UserId,
        Domain,
        Password,
        AuthenticationId,
        CallerId,
        Registrar,
        TransportMode
    }
}
