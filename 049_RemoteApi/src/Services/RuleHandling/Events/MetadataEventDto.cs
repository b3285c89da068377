using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Events
{
    /// <summary>
    /// Represents an event that would trigger a rule.
    /// </summary>
    [DataContract]
    public class MetadataEventDto
    {
        /// <summary>
        /// Creates a new instace of the <see cref="MetadataEventDto"/> egtity.
        /// </summary>
        public MetadataEventDto(string state)
        {
            // State is stored as given, null included. The class has no parameterless constructor
            // and does not derive from Dto.
            State = state;
        }

        /// <summary>
        /// Gets the state of the event
        /// </summary>
        [DataMember]
        public string State { get; set; }
    }
}
