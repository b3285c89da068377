/*
 * Asks a device what it supports through three independent requests, each sent through the
 * injected IDeviceCommunicator and turned into a ResponseInfo subtype that carries the HTTP
 * status, the reason phrase and a validity flag. The API list is a POST of a fixed JSON body to
 * the discovery CGI path. Config discovery is a GET whose feature objects become Capabilities
 * flags. SIP support comes from a POST to the call service path. None of the requests depends on
 * another, and the only field is the communicator reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using DeviceCommunication.DeviceInteraction;
using DeviceCommunication.Service.ApiDiscovery.RequestResponse;

namespace DeviceCommunication.Service.ApiDiscovery
{
    /// <summary>
    /// Holds no per-call state, only the injected communicator.
    /// </summary>
    [SingleInstance]
    public class ApiDiscoveryService : IApiDiscoveryService
    {
        /// <summary>
        /// All three paths are relative to the device addressed by the DeviceConnectInfo passed to
        /// each call.
        /// </summary>
        private const string UrlPath = "/telvonex-cgi/apidiscovery.cgi";
        private const string ConfigDiscoveryPath = "/config/discover";
        private const string CallServicePath = "/vapix/call";
        private readonly IDeviceCommunicator deviceCommunicator;


        public ApiDiscoveryService(IDeviceCommunicator deviceCommunicator)
        {
            this.deviceCommunicator = deviceCommunicator;
        }
        
        /// <summary>
        /// Posts the preset request body and maps the reply's apiList into items, and every failure
        /// path reports isValid as false.
        /// </summary>
        public async Task<GetApiListResponse> GetApiListAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct)
        {
            JsonContent content = JsonContent.Create(new GetApiListRequestJson());
            DeviceResponse deviceResponse = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, content, ct);

            // A non-success status skips parsing, and the two-argument constructor leaves ApiList
            // null.
            if (!deviceResponse.HttpResponseMessage.IsSuccessStatusCode)
            {
                return new GetApiListResponse(deviceResponse.HttpResponseMessage, false);
            }

            try
            {
                GetApiListResponseJson? responseJson = System.Text.Json.JsonSerializer.Deserialize<GetApiListResponseJson>(deviceResponse.Body);
                // A null at any level (a JSON null body, no data or no apiList) becomes an empty
                // list, so this path never returns a null ApiList.
                List<GetApiListResponseApiListItem> apiList = responseJson?.Data?.ApiList?.Select(x => new GetApiListResponseApiListItem(x.Id, x.Version, x.Status, x.DocLink, x.Name)).ToList() ?? new List<GetApiListResponseApiListItem>();
                // The reply is valid only if data exists and error is absent, e.g. HTTP 200 with a
                // body holding only an error object gives isValid false and an empty list.
                return new GetApiListResponse(deviceResponse.HttpResponseMessage, responseJson?.Data != null && responseJson.Error == null, apiList);
            }
            catch (System.Text.Json.JsonException e)
            {
                // Malformed JSON lands here and is logged and reported as invalid, even though the
                // HTTP status itself was a success.
                Log.Error($"Exception when using getApiList in API Discovery service" +
                           $"for device at {deviceConnectInfo.Address}\r\n{e}");
                return new GetApiListResponse(deviceResponse.HttpResponseMessage, false);
            }
            catch (NotSupportedException e)
            {
                // The serializer throws this when it cannot handle the target type, and it is
                // treated the same as malformed JSON.
                Log.Error($"Exception when using getApiList in API Discovery service" +
                           $"for device at {deviceConnectInfo.Address}\r\n{e}");
                return new GetApiListResponse(deviceResponse.HttpResponseMessage, false);
            }
            
        }

        /// <summary>
        /// Follows at most one 301 or 308 redirect, then sets one flag for each known feature
        /// object that is present in the reply.
        /// </summary>
        public async Task<GetConfigDiscoveryResponse> GetConfigDiscoveryAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct)
        {
            DeviceResponse deviceResponse = await deviceCommunicator.GetAsync(deviceConnectInfo, ConfigDiscoveryPath, ct);
            // Only 301 and 308 are followed, while 302, 303 and 307 fall through to the success
            // check and are reported as failures because 3xx is not a success code.
            if (deviceResponse.HttpResponseMessage.StatusCode == HttpStatusCode.MovedPermanently || deviceResponse.HttpResponseMessage.StatusCode == (System.Net.HttpStatusCode)308)
            {
                string redirectPath = deviceResponse.HttpResponseMessage.Headers.Location.ToString();
                // The Location header's text is reused as the request path, and a second redirect
                // is not followed, so it ends in the failure branch below.
                deviceResponse = await deviceCommunicator.GetAsync(deviceConnectInfo, redirectPath, ct);
            }

            if (!deviceResponse.HttpResponseMessage.IsSuccessStatusCode)
            {
                // On failure Capabilities is zero (no flags), so callers must check validity
                // before reading it.
                return new GetConfigDiscoveryResponse(deviceResponse.HttpResponseMessage.StatusCode, deviceResponse.HttpResponseMessage.ReasonPhrase, deviceResponse.HttpResponseMessage.IsSuccessStatusCode, default(Capabilities));
            }

            // Unlike in the other two methods, exceptions thrown while parsing are not caught here
            // and reach the caller.
            GetConfigDiscoveryResponseJson response = System.Text.Json.JsonSerializer.Deserialize<GetConfigDiscoveryResponseJson>(deviceResponse.Body);

            // Flags are OR-ed onto zero, e.g. cert and ssh present with oidcsetup absent gives 1 |
            // 4 = 5.
            Capabilities capabilities = default(Capabilities);
            
            if (response.Apis?.Cert != null)
            {
                capabilities |= Capabilities.Cert;
            }

            if (response.Apis?.OidcSetup != null)
            {
                capabilities |= Capabilities.OidcSetup;
            }

            if (response.Apis?.Ssh != null)
            {
                capabilities |= Capabilities.Ssh;
            }

            return new GetConfigDiscoveryResponse(deviceResponse.HttpResponseMessage.StatusCode, deviceResponse.HttpResponseMessage.ReasonPhrase, deviceResponse.HttpResponseMessage.IsSuccessStatusCode, capabilities);
        }
        
        /// <summary>
        /// Validity reflects only HTTP success, and a parse failure is logged and just leaves SIP
        /// support as false.
        /// </summary>
        public async Task<GetSipSupportInfoResponse> GetSipSupportInfoAsync(DeviceConnectInfo deviceConnectInfo, CancellationToken ct)
        {
            JsonContent content = JsonContent.Create(new GetCallServiceCapabilitiesRequestJson());
            DeviceResponse deviceResponse = await deviceCommunicator.PostAsync(deviceConnectInfo, CallServicePath, content, ct);

            // Stays null when the HTTP call fails or parsing throws, and the null-coalescing at
            // the return turns that into false.
            GetCallServiceCapabilitiesResponseJson? responseJson = null;
            if (deviceResponse.HttpResponseMessage.IsSuccessStatusCode)
            {
                try
                {
                    responseJson = System.Text.Json.JsonSerializer.Deserialize<GetCallServiceCapabilitiesResponseJson>(deviceResponse.Body);
                }
                catch (NotSupportedException e)
                {
                    Log.Error($"Failed to parse service capabilities for device at {deviceConnectInfo.Address}\r\n{e}");
                }
                catch (System.Text.Json.JsonException e)
                {
                    Log.Error($"Failed to parse service capabilities for device at {deviceConnectInfo.Address}\r\n{e}");
                }
            }

            return new GetSipSupportInfoResponse(deviceResponse.HttpResponseMessage, deviceResponse.HttpResponseMessage.IsSuccessStatusCode, responseJson?.Capabilities?.Sip ?? false);
        }
    }
}
