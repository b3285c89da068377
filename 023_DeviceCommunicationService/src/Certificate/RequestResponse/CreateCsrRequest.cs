/*
 * Models the CSR request body, which serializes as {"data":{"subject":"..."}}. The subject is its
 * only field, because GetCsrAsync puts the identity in the URL instead.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.Certificate.RequestResponse
{
    public class CreateCsrRequest
    {
        public CreateCsrRequest(CreateCsrData data)
        {
            Data = data;
        }
        
        [JsonPropertyName("data")]
        public CreateCsrData Data { get; }
    }

    public class CreateCsrData
    {
        public CreateCsrData(string subject)
        {
            Subject = subject;
        }

        [JsonPropertyName("subject")]
        public string Subject { get; }
    }
}
