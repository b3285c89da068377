using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// Server event: rules were added or changed on the server.
    /// </summary>
    [DataContract]
    public class RulesUpdatedEventArgs : ServerEventArgs
    {
        public RulesUpdatedEventArgs(IReadOnlyList<RuleDto> rules)
        {
            Rules = rules;
        }

        /// <summary>The added or changed rules.</summary>
        [DataMember]
        public IReadOnlyList<RuleDto> Rules { get; set; }
    }
}
