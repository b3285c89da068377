/*
 * Extension methods that turn the client's SIP settings into API transfer objects.
 * ToDeviceSipSettingsDto is the public entry: it builds the id from the server GUID and device
 * number and converts the parameters through the private helpers. Optional values pass through
 * unchanged, null included.
 */
using Client.Common;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipSettings
{
    public static class SipSettingsDtoConverters
    {
        public static DeviceSipSettingsDto ToDeviceSipSettingsDto(this DeviceSipSettings deviceSipSettings)
        {
            IdDto idDto = new IdDto(deviceSipSettings.DeviceServerId, deviceSipSettings.DeviceId);
            return new DeviceSipSettingsDto(idDto, deviceSipSettings.SipSettingsParameters.ToSipSettingsParametersDto());
        }

        private static SipSettingsParametersDto ToSipSettingsParametersDto(this SipSettingsParameters sipSettingsParameters)
        {
            // Arguments are positional, so their order must match the DTO constructor. Swapping
            // two of the same type, such as SipPort and TlsPort, would still compile.
            return new SipSettingsParametersDto(
                sipSettingsParameters.SipEnable,
                sipSettingsParameters.AllowIncomingCalls,
                sipSettingsParameters.CallingTimeout,
                sipSettingsParameters.IncomingCallingTimeout,
                sipSettingsParameters.MaxCallDuration.ToMaxCallDurationDto(),
                sipSettingsParameters.SipPort,
                sipSettingsParameters.TlsPort,
                sipSettingsParameters.RtpStartPort,
                sipSettingsParameters.IceEnable,
                sipSettingsParameters.TurnEnable,
                sipSettingsParameters.TurnServerAddress,
                sipSettingsParameters.TurnUserName,
                sipSettingsParameters.TurnPassword,
                sipSettingsParameters.StunEnable,
                sipSettingsParameters.StunServerAddress,
                sipSettingsParameters.AudioDirection,
                sipSettingsParameters.DtmfPayloadType
            );
        }

        private static MaxCallDurationDto? ToMaxCallDurationDto(this MaxCallDuration? maxCallDuration)
        {
            if (maxCallDuration == null) return null;
            // Infinite means Value is 0, so both branches hand over the same number: 0 stays 0 and
            // 3600 stays 3600. Null stays null.
            return maxCallDuration.IsInfinite ? new MaxCallDurationDto(0) : new MaxCallDurationDto(maxCallDuration.Value);
        }
    }
}
