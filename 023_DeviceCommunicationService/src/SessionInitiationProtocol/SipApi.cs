/*
 * Wraps a device's SIP call-control API. Every operation POSTs a JSON request object to the single
 * path in UrlPath, and the request type alone tells the device which action to take. Reads and
 * creates turn the reply body into domain objects through SipDataConverters. Expected parse errors
 * are caught and logged, and the result falls back to an empty value or a null id, so callers get
 * a response info with the HTTP status, reason phrase and success flag instead of a parse
 * exception. The configuration calls also log non-success replies through LogResponseError. No
 * state is held beyond the injected communicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using DeviceCommunication.DeviceInteraction;
using DeviceCommunication.Service.SessionInitiationProtocol.RequestResponse;

namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class SipApi : ISipApi
    {
        /// <summary>
        /// Every method posts here; the JSON body chooses the action, not the path.
        /// </summary>
        private const string UrlPath = "/vapix/call";

        private readonly IDeviceCommunicator deviceCommunicator;

        public SipApi(IDeviceCommunicator deviceCommunicator)
        {
            this.deviceCommunicator = deviceCommunicator;
        }

        public async Task<GetSipConfigurationResponseInfo> GetSipConfigurationAsync(
            DeviceConnectInfo deviceConnectInfo, CancellationToken ct)
        {
            var content = JsonContent.Create(
                new GetSipConfigurationRequestJson());
            var response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, content, ct);
            // A failed status is logged but does not stop parsing: the body is still read, and the
            // status is returned to the caller as it came.
            if (!response.HttpResponseMessage.IsSuccessStatusCode)
            {
                LogResponseError(deviceConnectInfo.Address, response);
            }
            
            SipConfigurationData? sipConfigurationData = null;
            // A reply that cannot be parsed, or that parses to null or lacks parts, is logged and
            // leaves the configuration unset.
            try
            {
                // The null-forgiving operator lets a body that deserializes to null reach
                // .SipConfiguration, where it throws NullReferenceException; the catch blocks
                // below handle that case.
                sipConfigurationData =
                    SipDataConverters.ToSipConfigurationData(
                        JsonSerializer.Deserialize<GetSipConfigurationResponseJson>(
                            response.Body)!.SipConfiguration);
            }
            catch (NotSupportedException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            catch (NullReferenceException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            catch (ArgumentNullException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            catch (JsonException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            
            // A failed parse gives a default-constructed SipConfigurationData, so the result is
            // not null. Callers must check the success flag or the status to tell an empty
            // configuration from a real one.
            return new GetSipConfigurationResponseInfo(
                response.HttpResponseMessage.StatusCode,
                response.HttpResponseMessage.ReasonPhrase,
                response.HttpResponseMessage.IsSuccessStatusCode,
                sipConfigurationData ?? new SipConfigurationData());
        }

        /// <summary>
        /// Sends the whole configuration in one request and reports only the status; no reply body
        /// is parsed.
        /// </summary>
        public async Task<SetSipConfigurationResponseInfo> SetSipConfigurationAsync(
            DeviceConnectInfo deviceConnectInfo,
            SipConfigurationData sipConfigurationData,
            CancellationToken ct)
        {
            var content = JsonContent.Create(new SetSipConfigurationRequestJson(
                SipDataConverters.ToSipConfigurationDataJson(sipConfigurationData)));
            var response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, content, ct);
            if (!response.HttpResponseMessage.IsSuccessStatusCode)
            {
                LogResponseError(deviceConnectInfo.Address, response);
            }
            
            return new SetSipConfigurationResponseInfo(
                response.HttpResponseMessage.StatusCode,
                response.HttpResponseMessage.ReasonPhrase,
                response.HttpResponseMessage.IsSuccessStatusCode);
        }

        public async Task<GetSipAccountsResponseInfo> GetSipAccountsAsync(
            DeviceConnectInfo deviceConnectInfo, CancellationToken ct)
        {
            var content = JsonContent.Create(new GetSipAccountsRequestJson());
            // A non-success status is not logged here; it reaches the caller only through the
            // returned status.
            var response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, content, ct);
            List<SipAccountData>? sipAccounts = null;
            try
            {
                // The null-conditional steps turn a body that deserializes to null, or a reply
                // with no account list, into a null result instead of an exception. Each account
                // is then converted through SipDataConverters. Only NotSupportedException and
                // JsonException are caught, so anything else thrown here propagates.
                sipAccounts = JsonSerializer.Deserialize<GetSipAccountsResponseJson>(
                        response.Body)
                    ?.SipAccountJson?.Select(x => SipDataConverters.ToSipAccountData(x)).ToList();
            }
            catch (NotSupportedException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            catch (JsonException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            // An unparsed or missing list becomes an empty list, so an empty result can mean
            // either no accounts or a reply that could not be read.
            return new GetSipAccountsResponseInfo(
                response.HttpResponseMessage.StatusCode,
                response.HttpResponseMessage.ReasonPhrase,
                response.HttpResponseMessage.IsSuccessStatusCode,
                sipAccounts ?? new List<SipAccountData>());
        }
        
        public async Task<SetSipAccountResponseInfo> SetSipAccountAsync(
            DeviceConnectInfo deviceConnectInfo,
            SipAccountData sipAccountData,
            CancellationToken ct)
        {
            var content = JsonContent.Create(new SetSipAccountRequestJson(
                SipDataConverters.ToSipAccountJson(sipAccountData)));
            var response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, content, ct);

            string? sipAccountId = null;
            try
            {
                // The id is null when the body parses to null or has no id. A logged parse error
                // also leaves it null, and the result is returned whatever the status.
                sipAccountId = JsonSerializer.Deserialize<SetSipAccountResponseJson>(response.Body)?.SipAccountId;
            }
            catch (NotSupportedException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            catch (JsonException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            
            return new SetSipAccountResponseInfo(
                response.HttpResponseMessage.StatusCode,
                response.HttpResponseMessage.ReasonPhrase,
                response.HttpResponseMessage.IsSuccessStatusCode,
                sipAccountId);
        }
        
        public async Task<RemoveSipAccountsResponseInfo> RemoveSipAccountAsync(
            DeviceConnectInfo deviceConnectInfo,
            string sipAccountId,
            CancellationToken ct)
        {
            // Removal sends only the account id and reports the status; the reply body is not
            // read.
            var content = JsonContent.Create(new RemoveSipAccountRequestJson(sipAccountId));
            var response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, content, ct);
            return new RemoveSipAccountsResponseInfo(
                response.HttpResponseMessage.StatusCode,
                response.HttpResponseMessage.ReasonPhrase,
                response.HttpResponseMessage.IsSuccessStatusCode);
        }
        
        public async Task<SetDtmfConfigurationResponseInfo> SetDtmfConfigurationAsync(
            DeviceConnectInfo deviceConnectInfo,
            string name,
            CancellationToken ct)
        {
            // Only Name is set on the new configuration, so every other field keeps the default of
            // DtmfConfigurationJson.
            var content = JsonContent.Create(new SetDtmfConfigurationRequestJson(
                new DtmfConfigurationJson {Name = name}));
            var response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, content, ct);
            string? dtmfConfigurationId = null;
            try
            {
                // Parsed the same way as the account id: a null body, a missing id or a logged
                // parse error each give a null id.
                dtmfConfigurationId = JsonSerializer
                    .Deserialize<SetDtmfConfigurationResponseJson>(response.Body)?.DtmfConfigurationId;
            }
            catch (NotSupportedException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            catch (JsonException ex)
            {
                Log.Error($"Failed to parse SIP configuration for device at {deviceConnectInfo.Address}\r\n{ex}");
            }
            
            return new SetDtmfConfigurationResponseInfo(
                response.HttpResponseMessage.StatusCode,
                response.HttpResponseMessage.ReasonPhrase,
                response.HttpResponseMessage.IsSuccessStatusCode,
                dtmfConfigurationId);
        }
        
        public async Task<RemoveDtmfConfigurationResponseInfo> RemoveDtmfConfigurationAsync(
            DeviceConnectInfo deviceConnectInfo,
            string configurationId,
            CancellationToken ct)
        {
            // Sends only the configuration id and reports the status; the reply body is not read.
            var content = JsonContent.Create(new RemoveDtmfConfigurationRequestJson(configurationId));
            var response = await deviceCommunicator.PostAsync(deviceConnectInfo, UrlPath, content, ct);
            return new RemoveDtmfConfigurationResponseInfo(
                response.HttpResponseMessage.StatusCode,
                response.HttpResponseMessage.ReasonPhrase,
                response.HttpResponseMessage.IsSuccessStatusCode);
        }
        
        /// <summary>
        /// Decodes the body as UTF-8 for the log. A null body or a decoding failure is logged as an
        /// empty string, so this step does not throw.
        /// </summary>
        public void LogResponseError(string address, DeviceResponse response)
        {
            string responseBody;
            try
            {
                responseBody = Encoding.UTF8.GetString(response.Body);
            }
            catch (ArgumentNullException)
            {
                responseBody = string.Empty;
            }
            catch (DecoderFallbackException)
            {
                responseBody = string.Empty;
            }
            // Composite format placeholders fill {0}, {1} and {2} with the address, the status
            // code and the decoded body, each on its own line.
            Log.Error("Address: {0}\r\nHTTP response status code: {1}"
                + "\r\nResponse body:\r\n{2}", address, response.HttpResponseMessage.StatusCode, responseBody);
        }
    }
}
