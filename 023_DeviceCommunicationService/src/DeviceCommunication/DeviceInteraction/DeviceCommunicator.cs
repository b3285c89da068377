/*
 * Sends GET, POST and PUT requests to a device over a shared HTTP client and returns each response
 * together with its whole body as bytes. Each call first builds an absolute URI from the device's
 * protocol, address, port and the given path. It then registers the device's credentials with the
 * client manager under that same address and port, and only then sends. Any HttpRequestException
 * is logged with the same certificate warning and turned into a synthetic 406 Not Acceptable
 * response with a null body instead of being thrown. Other exceptions, including cancellation,
 * propagate to the caller.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using HttpClientManagement;

namespace DeviceCommunication.DeviceInteraction
{
    [SingleInstance]
    public class DeviceCommunicator : IDeviceCommunicator
    {
        /// <summary>
        /// Supplies the HttpClient used for every send and receives the per-endpoint credentials
        /// that AddCredentials registers.
        /// </summary>
        private readonly IHttpClientManager httpClientManager;

        public DeviceCommunicator(IHttpClientManager httpClientManager)
        {
            this.httpClientManager = httpClientManager;
        }

        /// <summary>
        /// Non-success status codes are returned, not thrown, so callers must inspect
        /// HttpResponseMessage before using Body.
        /// </summary>
        public async Task<DeviceResponse> GetAsync(DeviceConnectInfo deviceConnectInfo, string urlPath, CancellationToken ct)
        {
            var uri = GenerateUrl(urlPath, deviceConnectInfo);
            // Credentials are keyed by address, port and protocol, so they are registered again on
            // every call, before the send, so the client can authenticate to this device.
            AddCredentials(deviceConnectInfo);

            HttpResponseMessage httpResponse;
            try
            {
                httpResponse = await httpClientManager.HttpClient.GetAsync(uri, ct);
            }
            catch (HttpRequestException)
            {
                Log.Warn("Certificate could not be verified");
                // The 406 makes the caller's IsSuccessStatusCode check fail. Body is null on this
                // path, so it must never be read without checking the status first.
                return new DeviceResponse(new HttpResponseMessage(HttpStatusCode.NotAcceptable), null);
            }

            HttpResponseMessage result = httpResponse;
            // The body is read even for error statuses, so a device's error payload reaches the
            // caller. This read is not passed ct.
            byte[] binaryData = await httpResponse.Content.ReadAsByteArrayAsync();

            return new DeviceResponse(result, binaryData);
        }

        /// <summary>
        /// Same flow as GetAsync but sends content as the request body; TimeApiService routes all
        /// of its requests through this method.
        /// </summary>
        public async Task<DeviceResponse> PostAsync(DeviceConnectInfo deviceConnectInfo, string urlPath, JsonContent content, CancellationToken ct)
        {
            var uri = GenerateUrl(urlPath, deviceConnectInfo);
            AddCredentials(deviceConnectInfo);

            HttpResponseMessage httpResponse;
            try
            {
                httpResponse = await httpClientManager.HttpClient.PostAsync(uri, content, ct);
            }
            catch (HttpRequestException)
            {
                Log.Warn("Certificate could not be verified");
                return new DeviceResponse(new HttpResponseMessage(HttpStatusCode.NotAcceptable), null);
            }

            HttpResponseMessage result = httpResponse;
            byte[] binaryData = await httpResponse.Content.ReadAsByteArrayAsync();

            return new DeviceResponse(result, binaryData);
        }

        /// <summary>
        /// PUT counterpart of PostAsync, with the same URI building, credential registration and
        /// error mapping.
        /// </summary>
        public async Task<DeviceResponse> PutAsync(DeviceConnectInfo deviceConnectInfo, string urlPath, JsonContent content, CancellationToken ct)
        {
            var uri = GenerateUrl(urlPath, deviceConnectInfo);
            AddCredentials(deviceConnectInfo);

            HttpResponseMessage httpResponse;
            try
            {
                httpResponse = await httpClientManager.HttpClient.PutAsync(uri, content, ct);
            }
            catch (HttpRequestException)
            {
                Log.Warn("Certificate could not be verified");
                return new DeviceResponse(new HttpResponseMessage(HttpStatusCode.NotAcceptable), null);
            }

            HttpResponseMessage result = httpResponse;
            byte[] binaryData = await httpResponse.Content.ReadAsByteArrayAsync();

            return new DeviceResponse(result, binaryData);
        }

        private static Uri GenerateUrl(string urlPath, DeviceConnectInfo deviceConnectInfo)
        {
            // Any Protocol value other than Http or Https throws ArgumentException before
            // credentials are registered or a request is sent.
            var protocol = deviceConnectInfo.Protocol switch
            {
                Protocol.Http => "http",
                Protocol.Https => "https",
                _ => throw new ArgumentException($"Unexpected protocol: {deviceConnectInfo.Protocol}")
            };

            return new Uri($"{protocol}://{deviceConnectInfo.Address}:{deviceConnectInfo.Port}{urlPath}");
        }

        /// <summary>
        /// Registers the user name and password under the key "address:port", together with the
        /// protocol and password encryption mode, so the key matches the host and port of the URI.
        /// </summary>
        private void AddCredentials(DeviceConnectInfo deviceConnectInfo)
        {
            var networkCredentials = new NetworkCredential(deviceConnectInfo.UserName, deviceConnectInfo.Password);
            httpClientManager.AddCredentials($"{deviceConnectInfo.Address}:{deviceConnectInfo.Port}", deviceConnectInfo.Protocol,
                deviceConnectInfo.PasswordEncryption, networkCredentials);
        }
    }
}
