using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for the action that starts or stops a siren and light profile on a device.
    /// </summary>
    [DataContract]
    public class SirenAndLightActionDto : ActionDto
    {
        [DataMember]
        public int DeviceId { get; set; }

        [DataMember]
        public string ProfileName { get; set; }

        [DataMember]
        public bool ActivateProfile { get; set; }

        [DataMember]
        public bool UseTriggerDuration { get; set; }

        public SirenAndLightActionDto(int? id, int? version, int deviceId, string profileName, bool activateProfile, bool useTriggerDuration)
            : base(id, version, ActionType.SirenAndLight)
        {
            DeviceId = deviceId;
            ProfileName = profileName;
            ActivateProfile = activateProfile;
            UseTriggerDuration = useTriggerDuration;
        }
    }
}
