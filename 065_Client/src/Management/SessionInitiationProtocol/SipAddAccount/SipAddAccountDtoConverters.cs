/*
 * Extension method that copies a parsed SipAddAccountParameters into a SipAddAccountParametersDto.
 * It passes all eleven values positionally in the order of the parameters' own constructor, so a
 * new field must be added to both types and to this call.
 */
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount
{
    public static class SipAddAccountDtoConverters
    {
        public static SipAddAccountParametersDto ToSipAddAccountParametersDto(this SipAddAccountParameters sipAddAccountParameters)
        {
            return new SipAddAccountParametersDto(
                sipAddAccountParameters.Enabled,
                sipAddAccountParameters.IsDefault,
                sipAddAccountParameters.AutoAnswerEnabled,
                sipAddAccountParameters.Name,
                sipAddAccountParameters.UserId,
                sipAddAccountParameters.Domain,
                sipAddAccountParameters.Password,
                sipAddAccountParameters.AuthenticationId,
                sipAddAccountParameters.CallerId,
                sipAddAccountParameters.Registrar,
                sipAddAccountParameters.TransportMode);
        }
    }
}
