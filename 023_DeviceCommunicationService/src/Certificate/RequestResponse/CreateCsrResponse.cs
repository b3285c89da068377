/*
 * Target for parsing the CSR reply; its "data" string becomes Csr64Encoded.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.Certificate.RequestResponse
{
    public class CreateCsrResponse
    {
        [JsonPropertyName("data")]
        public string Data { get; set; }    
    }
}
