namespace WindowsClientApi.Services.RuleHandling.Events
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// A description of an event item.
    /// </summary>
    [DataContract]
    public class EventItemDescriptionDto : Dto
    {
        /// <summary>
        /// IsOptional is the only member with a public setter, so a description can be marked
        /// optional for a given trigger after it is built.
        /// </summary>
        public EventItemDescriptionDto(
            EventItemSignatureDto signature,
            string niceName,
            bool isState,
            IList<LegalValueDto> legalValues,
            bool isOptional
            )
        {
            this.Signature = signature;
            this.NiceName = niceName;
            this.IsState = isState;
            this.LegalValues = legalValues;
            this.IsOptional = isOptional;
        }
        
        /// <summary>
        /// LegalValues is stored by reference and may be empty or null. Nothing here checks that
        /// its values suit the signature's value type.
        /// </summary>
        [DataMember]
        public EventItemSignatureDto Signature { get; private set; }

        /// <summary>
        /// A friendlyified name.
        /// </summary>
        [DataMember]
        public string NiceName { get; private set; }

        /// <summary>
        /// True if the parent topic is stateful.
        /// </summary>
        [DataMember]
        public bool IsState { get; private set; }

        /// <summary>
        /// True if the signature is optional for a particular trigger.
        /// </summary>
        [DataMember]
        public bool IsOptional { get; set; }

        /// <summary>
        /// List of legal values.
        /// </summary>
        [DataMember]
        public IList<LegalValueDto> LegalValues { get; private set; }
    }
}
