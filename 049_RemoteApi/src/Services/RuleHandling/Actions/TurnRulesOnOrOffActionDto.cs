using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto object for the action that turns other rules on or off.
    /// </summary>
    [DataContract]
    public class TurnRulesOnOrOffActionDto : ActionDto
    {
        /// <summary>The ids of the rules to turn on or off.</summary>
        [DataMember]
        public IList<int> Rules { get; set; }

        /// <summary>True: the rules go back when the trigger ends.</summary>
        [DataMember]
        public bool ShouldFollowTrigger { get; set; }

        /// <summary>Seconds to wait before the rules go back (when not following the trigger).</summary>
        [DataMember]
        public int DelayLength { get; set; }

        [DataMember]
        public RuleState State { get; set; }

        public TurnRulesOnOrOffActionDto(int? id, int? version)
            : base(id, version, ActionType.TurnRulesOnOrOff)
        {
        }
    }
}
