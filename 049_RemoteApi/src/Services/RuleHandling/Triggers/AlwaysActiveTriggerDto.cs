using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Specifies data for a trigger that is always active
    /// </summary>
    [DataContract]
    public class AlwaysActiveTriggerDto : TriggerDto
    {
        /// <summary>
        /// Carries only the base fields. The type AlwaysActive is its whole content.
        /// </summary>
        public AlwaysActiveTriggerDto(int? id, int? version)
            : base(id, version, TriggerType.AlwaysActive)
        {
        }
    }
}
