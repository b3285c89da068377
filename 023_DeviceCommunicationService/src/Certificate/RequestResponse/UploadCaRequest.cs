/*
 * Models the CA upload body as {"data":{"alias":...,"certificate":...}}. The constructor takes the
 * identity and stores it as Alias, so the device receives the identity under "alias".
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.Certificate.RequestResponse
{
    public class UploadCaRequest
    {
        public UploadCaRequest(UploadCaData data)
        {
            Data = data;
        }
        
        [JsonPropertyName("data")]
        public UploadCaData Data { get; }
    }

    public class UploadCaData
    {
        public UploadCaData(string identity, string certificate)
        {
            Alias = identity;
            Certificate = certificate;
        }

        [JsonPropertyName("alias")]
        public string Alias { get; }

        [JsonPropertyName("certificate")]
        public string Certificate { get; }
    }
}
