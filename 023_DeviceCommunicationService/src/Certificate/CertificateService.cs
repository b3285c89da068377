/*
 * Drives certificate management on a device over its REST API: each public method packs its
 * arguments into a request object wrapped under "data", sends it as JSON, and uses the injected
 * communicator to PUT or POST it to a fixed certificate path. Methods that act on one stored
 * certificate put its identity into the path, URL-encoded by EncodeIdentity. No state is kept
 * between calls beyond the communicator, so the methods can be called in any order. Each result
 * carries the HTTP status code, the reason phrase and the success flag, and the CSR call also
 * carries the parsed CSR text.
 */
using System;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using DeviceCommunication.DeviceInteraction;
using DeviceCommunication.Service.Certificate.RequestResponse;

namespace DeviceCommunication.Service.Certificate
{
    public class CertificateService : ICertificateService
    {
        private readonly IDeviceCommunicator deviceCommunicator;

        public CertificateService(IDeviceCommunicator deviceCommunicator)
        {
            this.deviceCommunicator = deviceCommunicator;
        }

        public async Task<CreateCertificateResponseInfo> CreateCertificateAsync(
            DeviceConnectInfo deviceConnectInfo,
            string subjectName,
            string identity,
            DateTimeOffset notBefore,
            DateTimeOffset notAfter,
            CancellationToken ct)
        {
            // Times are sent as Unix seconds taken from the UTC instant, so the offset they are
            // written in does not change the value: one minute after the epoch gives 60 in any
            // offset. The identity goes out as the "alias" field.
            var createRequest = new CreateCertificateRequest(new CreateCertificateData(
                identity,
                subjectName,
                notBefore.ToUnixTimeSeconds(),
                notAfter.ToUnixTimeSeconds()));
            var certificateCreationResponse = await deviceCommunicator.PutAsync(
                deviceConnectInfo, 
                "/config/rest/cert/v1/create_certificate",
                JsonContent.Create(createRequest),
                ct);
            // The status is passed back, not checked, so a failed creation shows only in the
            // success flag.
            return new CreateCertificateResponseInfo(
                certificateCreationResponse.HttpResponseMessage.StatusCode,
                certificateCreationResponse.HttpResponseMessage.ReasonPhrase,
                certificateCreationResponse.HttpResponseMessage.IsSuccessStatusCode);
        }

        public async Task<CreateCsrResponseInfo> GetCsrAsync(
            DeviceConnectInfo deviceConnectInfo,
            string identity,
            string subjectName,
            CancellationToken ct)
        {
            var encodedIdentity = EncodeIdentity(identity);
            var urlPath = $"/config/rest/cert/v1/certificates/{encodedIdentity}/get_csr";
            var createCsrRequest = new CreateCsrRequest(new CreateCsrData(subjectName));
            var getCsrResponse = await deviceCommunicator.PutAsync(
                deviceConnectInfo, urlPath, JsonContent.Create(createCsrRequest), ct);
            // The body is parsed whatever the status. A JsonException from a malformed reply is
            // not caught here and reaches the caller, and a reply that parses to null makes the
            // Data read throw.
            var csrResponse = JsonSerializer.Deserialize<CreateCsrResponse>(getCsrResponse.Body)!;
            return new CreateCsrResponseInfo(
                getCsrResponse.HttpResponseMessage.StatusCode,
                getCsrResponse.HttpResponseMessage.ReasonPhrase,
                getCsrResponse.HttpResponseMessage.IsSuccessStatusCode,
                csrResponse.Data);
        }

        public async Task<UploadResponseInfo> UploadCertificateAsync(
            DeviceConnectInfo deviceConnectInfo,
            string encodedCertificate,
            string identity,
            CancellationToken ct)
        {
            var encodedIdentity = EncodeIdentity(identity);
            // This upload names the identity in the path and sends only the certificate, whereas
            // the CA and private-key uploads send the alias in the body and POST to a collection
            // path.
            var urlPath = $"/config/rest/cert/v1/certificates/{encodedIdentity}";
            var uploadRequest = 
                new UploadCertificateRequest(new UploadCertificateData(encodedCertificate));
            var uploadResponse = await deviceCommunicator
                .PutAsync(deviceConnectInfo, urlPath, JsonContent.Create(uploadRequest), ct);
            return new UploadResponseInfo(
                uploadResponse.HttpResponseMessage.StatusCode,
                uploadResponse.HttpResponseMessage.ReasonPhrase,
                uploadResponse.HttpResponseMessage.IsSuccessStatusCode);
        }

        public async Task<UploadResponseInfo> UploadCaAsync(
            DeviceConnectInfo deviceConnectInfo,
            string encodedCa,
            string identity,
            CancellationToken ct)
        {
            var uploadRequest = new UploadCaRequest(new UploadCaData(identity, encodedCa));
            var uploadResponse = await deviceCommunicator
                .PostAsync(deviceConnectInfo, "/config/rest/cert/v1/ca_certificates", JsonContent.Create(uploadRequest), ct);
            // On failure the reason phrase gets the response body appended, as "Bad Request - "
            // followed by the device's text, so callers see the device's own message. On success
            // the reason phrase is passed through unchanged.
            var responsePhrase = !uploadResponse.HttpResponseMessage.IsSuccessStatusCode
                ? $"{uploadResponse.HttpResponseMessage.ReasonPhrase} - {await uploadResponse.HttpResponseMessage.Content.ReadAsStringAsync()}"
                : uploadResponse.HttpResponseMessage.ReasonPhrase;
            return new UploadResponseInfo(
                uploadResponse.HttpResponseMessage.StatusCode,
                responsePhrase,
                uploadResponse.HttpResponseMessage.IsSuccessStatusCode);
        }

        public async Task<UploadResponseInfo> UploadCertificateWithPrivateKeyAsync(
            DeviceConnectInfo deviceConnectInfo,
            string encodedCertificate,
            string identity,
            string encodedPrivateKey,
            CancellationToken ct)
        {
            var uploadRequest = new UploadCertificateWithPrivateKeyRequest(
                new UploadCertificateWithPrivateKeyData(identity, encodedCertificate, encodedPrivateKey));
            var uploadResponse = await deviceCommunicator
                .PostAsync(deviceConnectInfo, "/config/rest/cert/v1/certificates", JsonContent.Create(uploadRequest), ct);
            return new UploadResponseInfo(
                uploadResponse.HttpResponseMessage.StatusCode,
                uploadResponse.HttpResponseMessage.ReasonPhrase,
                uploadResponse.HttpResponseMessage.IsSuccessStatusCode);
        }

        /// <summary>
        /// WebUtility.UrlEncode makes the identity fit in one path segment: "my cert/1" becomes
        /// "my+cert%2F1", so a slash cannot split the path.
        /// </summary>
        private static string EncodeIdentity(string identity)
        {
            return WebUtility.UrlEncode(identity);
        }
    }
}
