using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Cloud.Onboarding.Dtos
{
    /// <summary>
    /// Turns a cloud connection switch of a server on or off.
    /// </summary>
    [DataContract]
    public class OnboardingToggleRequestDto : Dto
    {
        public OnboardingToggleRequestDto(Guid serverId, bool enable)
            : base(serverId)
        {
            Enable = enable;
        }

        [DataMember]
        public bool Enable { get; private set; }
    }
}
