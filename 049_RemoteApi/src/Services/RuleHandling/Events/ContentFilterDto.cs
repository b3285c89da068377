using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Services.DeviceReporting;

namespace WindowsClientApi.Services.RuleHandling.Events
{
    /// <summary>
    /// Represents a filter on event content
    /// </summary>
    [DataContract]
    public class ContentFilterDto : Dto
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ContentFilterDto"/> type
        /// </summary>
        public ContentFilterDto()
		{
		}

        /// <summary>A filter on the event item with the given signature (its Name is the item's name).</summary>
        public ContentFilterDto(EventItemSignatureDto propertySignature, string value, bool isState)
        {
            PropertySignature = propertySignature;
            Name = propertySignature?.Name;
            Value = value;
            IsState = isState;
        }

        /// <summary>The event item the filter applies to.</summary>
        [DataMember]
        public EventItemSignatureDto PropertySignature { get; set; }

        /// <summary>
        /// Represents the name of the filtered item
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The constructor assigns nothing, so Name and Value start null and IsState starts false.
        /// </summary>
        [DataMember]
        public string Value { get; set; }

		[DataMember]
		public bool IsState { get; set; }
	}
}
