/*
 * Models the JSON body of the certificate creation request. The outer object holds a single "data"
 * member, and JsonPropertyName gives each field a fixed snake_case name, for example
 * {"data":{"alias":"a","subject":"s","valid_from":60,"valid_to":120}}. The properties are get-only
 * and set once in the constructors.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.Certificate.RequestResponse
{
    public class CreateCertificateRequest
    {
        [JsonPropertyName("data")]
        public CreateCertificateData Data { get; }

        public CreateCertificateRequest(CreateCertificateData data)
        {
            Data = data;
        }
    }

    public class CreateCertificateData
    {
        public CreateCertificateData(string alias, string subject, long validFrom, long validTo)
        {
            Alias = alias;
            Subject = subject;
            ValidTo = validTo;
            ValidFrom = validFrom;
        }

        [JsonPropertyName("alias")]
        public string Alias { get; }
        
        [JsonPropertyName("subject")]
        public string Subject { get; }

        [JsonPropertyName("valid_from")]
        public long ValidFrom { get; }

        [JsonPropertyName("valid_to")]
        public long ValidTo { get; }
    }
}
