/*
 * Models the body for uploading a certificate to an identity's path, serialized as
 * {"data":{"certificate":...}}. It has no alias because CertificateService puts the URL-encoded
 * identity in the path.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.Certificate.RequestResponse
{
    public class UploadCertificateRequest
    {
        public UploadCertificateRequest(UploadCertificateData data)
        {
            Data = data;
        }
        
        [JsonPropertyName("data")]
        public UploadCertificateData Data { get; }
    }

    public class UploadCertificateData
    {
        public UploadCertificateData(string certificate)
        {
            Certificate = certificate;
        }

        [JsonPropertyName("certificate")]
        public string Certificate { get; }
    }
}
