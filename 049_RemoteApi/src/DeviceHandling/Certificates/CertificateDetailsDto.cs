namespace WindowsClientApi.DeviceHandling.Certificates
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for Certificate Property Details
    /// </summary>
    public class CertificateDetailsDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="CertificateDetailsDto"/>
        /// </summary>
        public CertificateDetailsDto(string field, string value)
        {
            // Both values are stored as given, with no null or empty check, so a detail row may
            // carry a null field or value.
            Field = field;
            // The class has no DataContract attribute, so the DataMember marks on these properties
            // depend on how the base Dto is serialized.
            Value = value;
        }

        /// <summary>
        /// Details field
        /// </summary>
        [DataMember]
        public string Field { get; }

        /// <summary>
        /// Details value
        /// </summary>
        [DataMember]
        public string Value { get; }
    }
}
