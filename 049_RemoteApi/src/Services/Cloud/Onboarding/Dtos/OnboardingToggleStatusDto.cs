using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Cloud.Onboarding.Dtos
{
    /// <summary>
    /// The states of a server's cloud connection switches.
    /// </summary>
    [DataContract]
    public class OnboardingToggleStatusDto
    {
        public OnboardingToggleStatusDto(ToggleStatusDto remoteAccessV2ToggleStatusDto, ToggleStatusDto uplinkToggleStatusDto)
        {
            RemoteAccessV2ToggleStatusDto = remoteAccessV2ToggleStatusDto;
            UplinkToggleStatusDto = uplinkToggleStatusDto;
        }

        [DataMember]
        public ToggleStatusDto RemoteAccessV2ToggleStatusDto { get; private set; }

        [DataMember]
        public ToggleStatusDto UplinkToggleStatusDto { get; private set; }
    }
}
