/*
 * Describes one item of a rule event by its name and value type; both are fixed by the
 * constructor, since the private setters leave no other way to change them.
 */
namespace WindowsClientApi.Services.RuleHandling.Events
{
    using System.Runtime.Serialization;

    [DataContract]
    public class EventItemSignatureDto
    {
        public EventItemSignatureDto(string name, EventItemTypeDto valueType)
        {
            this.Name = name;
            this.ValueType = valueType;
        }

        /// <summary>
        /// Item signature name
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// Item signature value type
        /// </summary>
        [DataMember]
        public EventItemTypeDto ValueType { get; private set; }
    }
}
