/*
 * Trigger description for a rule fired over HTTPS, carrying the trigger's name and a hysteresis
 * time span on top of the base trigger's id and version.
 */
namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class HttpsTriggerDto : TriggerDto
    {
        /// <summary>
        /// The trigger type tag is fixed here, so callers pass only id, version, name and
        /// hysteresis.
        /// </summary>
        public HttpsTriggerDto(int? id, int? version, string triggerName, TimeSpan hysteresis)
            : base(id, version, TriggerType.HttpsTrigger)
        {
            this.TriggerName = triggerName;
            this.Hysteresis = hysteresis;
        }

        [DataMember]
        public string TriggerName { get; private set; }
        
        [DataMember]
        public TimeSpan Hysteresis { get; private set; }
    }
}
