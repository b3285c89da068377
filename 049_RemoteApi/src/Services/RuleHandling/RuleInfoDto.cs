/*
 * Carries a short summary of a rule, its RuleType and name, on top of the id and version kept by
 * DBDto.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.RuleHandling
{
    /// <summary>
    /// Contains a short description of rules
    /// </summary>
    [DataContract]
    public class RuleInfoDto : DBDto
    {
        /// <summary>
        /// The private fields carry [DataMember], so the serialized form is the field values and
        /// the properties only pass them through.
        /// </summary>
        [DataMember]
        private RuleType ruleType;

        [DataMember]
        private string name;

        public RuleType RuleType
        {
            get { return ruleType; }
            set { ruleType = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public RuleInfoDto(int? id, int? version, RuleType ruleType, string name)
            : base(id, version)
        {
            this.ruleType = ruleType;
            this.name = name;
        }
    }
}
