/*
 * Carries one field name and its value as a pair of strings; both are set only in the constructor
 * and are marked for serialization.
 */
namespace WindowsClientApi.DeviceHandling.Certificate
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;
    
    public class CertificateDetailsDto : Dto
    {
        public CertificateDetailsDto(string field, string value)
        {
            this.Field = field;
            this.Value = value;
        }

        [DataMember]
        public string Field { get; }

        [DataMember]
        public string Value { get; }
    }
}
