/*
 * Models the body that uploads a certificate together with its private key, serialized as
 * {"data":{"alias":...,"certificate":...,"private_key":...}}. The constructor takes alias,
 * certificate and private key in that order. CertificateService passes the identity as the alias
 * and both encoded strings unchanged, and the values sit in get-only properties.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.Certificate.RequestResponse
{
    public class UploadCertificateWithPrivateKeyRequest
    {
        public UploadCertificateWithPrivateKeyRequest(UploadCertificateWithPrivateKeyData data)
        {
            Data = data;
        }

        [JsonPropertyName("data")]
        public UploadCertificateWithPrivateKeyData Data { get; }
    }

    public class UploadCertificateWithPrivateKeyData
    {
        public UploadCertificateWithPrivateKeyData(
            string alias,
            string certificate,
            string privateKey)
        {
            Certificate = certificate;
            PrivateKey = privateKey;
            Alias = alias;
        }

        [JsonPropertyName("alias")]
        public string Alias { get; }

        [JsonPropertyName("certificate")]
        public string Certificate { get; }
        
        [JsonPropertyName("private_key")]
        public string PrivateKey { get; }
    }
}
