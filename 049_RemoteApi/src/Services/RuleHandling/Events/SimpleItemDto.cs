using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.RuleHandling.Events
{
    /// <summary>
    /// Represents information about any data needed for either the source, key or data attribute on an event.
    /// </summary>
    [DataContract]
    public class SimpleItemDto : Dto
    {
        /// <summary>
        /// Creates a new instance of the <see cref="SimpleItemDto"/> type
        /// </summary>
        public SimpleItemDto()
		{
		}

        [DataMember]
        public DtoSimpleItemType SimpleItemType { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string NiceName { get; set; }

        /// <summary>
        /// True if the event has a state, false otherwise.
        /// </summary>
        [DataMember]
        public bool IsState { get; set; }

        /// <summary>
        /// No constructor creates this list, so it stays null until assigned. A deserialized item
        /// without legal values also has null here.
        /// </summary>
        [DataMember]
        public IList<LegalValueDto> LegalValues { get; set; }
	}
}
