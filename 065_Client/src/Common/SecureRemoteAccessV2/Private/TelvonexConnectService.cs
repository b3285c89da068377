/*
 * Obtains an access token from a token endpoint and uses it to query two GraphQL endpoints, one
 * for organizations and one for the servers of a single organization, recording a telemetry event
 * for each attempt. GetAccessTokenAsync decrypts a security identifier, sends it as cookies,
 * caches the deserialized token in an instance field and reuses it until it is within a fixed
 * margin of expiry; ForgetAccessToken clears that cache. The two query methods take the token as a
 * parameter and return an empty list when the request, the status or the GraphQL payload fails.
 * All requests share one HttpClient, which Cancel aborts and replaces. Server-query telemetry is
 * rate limited through a timestamp kept across calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CA.Core.Security.Cryptography;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using CA.Core.Telemetering;
using Newtonsoft.Json;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    /// <summary>
    /// The cached token, the shared client and the telemetry timestamp are instance state, so every
    /// caller of one instance sees the same token and the same throttle window.
    /// </summary>
    [SingleInstance]
    class TelvonexConnectService : ITelvonexConnectService
    {
        #region Private data members

        /// <summary>
        /// Handler and client are created as a pair in the constructor and in Cancel; the client is
        /// built with disposeHandler set to true, so disposing the client also disposes this
        /// handler.
        /// </summary>
        private HttpClientHandler telvonexConnectClientHandler;
        private HttpClient telvonexConnectClient;
        /// <summary>
        /// Filled only by a successful GetAccessTokenAsync and cleared by ForgetAccessToken; a
        /// failed fetch leaves any previous value here but returns null to the caller.
        /// </summary>
        private AccessToken accessToken;
        /// <summary>
        /// A cached token that expires within this margin counts as invalid, so a token with 10
        /// seconds left is fetched again rather than reused.
        /// </summary>
        private readonly TimeSpan expirationMargin = TimeSpan.FromSeconds(15);

        // Telemetry
        private readonly int getServersTelemetryDelayInSeconds = 3;
        /// <summary>
        /// Starts one day in the past so the first GetServersAsync call always passes the
        /// three-second throttle.
        /// </summary>
        private DateTime lastGetServersTelemetrySent = DateTime.Now.AddDays(-1);

        #endregion

        #region Constructors

        public TelvonexConnectService()
        {
            // Cookie handling is turned off so that the Cookie header composed by hand in
            // GetAccessTokenAsync is sent as written instead of being managed by the handler.
            telvonexConnectClientHandler = new HttpClientHandler() { UseCookies = false };
            telvonexConnectClient = new HttpClient(telvonexConnectClientHandler, true);

            Log.Info($"Created new Telvonex Connect client");
        }

        #endregion

        #region Public methods

        /// <summary>
        /// A request still awaiting SendAsync on the old client ends in an exception, which the
        /// fetch methods catch and turn into their failure result.
        /// </summary>
        public void Cancel()
        {
            Log.Debug("Canceling ongoing Telvonex Connect request...");
            // Pending requests are canceled and the client is disposed, then replaced by a new
            // one so later requests can still be made.
            telvonexConnectClient?.CancelPendingRequests();
            telvonexConnectClient?.Dispose();
            // The new client is built the same way as in the constructor.
            telvonexConnectClientHandler = new HttpClientHandler() { UseCookies = false };
            telvonexConnectClient = new HttpClient(telvonexConnectClientHandler, true);
        }

        /// <summary>
        /// Returns the cached token while it is valid; otherwise decrypts the identifier, requests
        /// a fresh token and caches it. Returns null on decryption failure, non-success status or
        /// any exception. One LoginGetAccessToken event is sent per fetch attempt and none when the
        /// cache is reused.
        /// </summary>
        public async Task<AccessToken> GetAccessTokenAsync(EncryptedString securityIdentifier)
        {
            if (IsTokenValid())
            {
                Log.Debug($"Reusing access token");
                return accessToken;
            }

            // Telemetry
            var telemetryProperties = new TelemetryProperties();
            bool requestSucceeded = false;
            var sw = new Stopwatch();
            sw.Start();

            Log.Info($"Acquiring new access token");

            // This path returns before the try block, so it sends its own telemetry event; the
            // finally block below covers only the request paths.
            if (!securityIdentifier.TryDecrypt(out var securityIdentifierValue))
            {
                Log.Warn($"Failed to fetch security identifier, unsuccessful decryption");

                // Telemetry
                sw.Stop();
                var propertiesToAdd = new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.Error, $"Failed to fetch security identifier, unsuccessful decryption" },
                    { TelemetryProperty.Success, requestSucceeded.ToString() },
                    { TelemetryProperty.Duration, FormatElapsedTime(sw.Elapsed) }
                };
                AddTelemetryProperties(telemetryProperties, propertiesToAdd);
                CA.Core.Telemetering.Telemetry.Event(TelemetryCategory.Core, "LoginGetAccessToken", telemetryProperties);

                return null;
            }

            // The decrypted identifier is placed under both cookie names with the same value; the
            // request is disposed when the method returns.
            using var getAccessTokenRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                Headers = { { "Cookie", $"{TelvonexConnectHelper.SecurityIdentifierCookieName}={securityIdentifierValue}; session.sid={securityIdentifierValue}" } },
                RequestUri = new Uri(TelvonexConnectHelper.TelvonexConnectTokenUrl),
            };

            // Declared outside the try so the finally block can report them on every path; they
            // stay empty when SendAsync throws before any response arrives.
            var correlationId = string.Empty;
            var error = string.Empty;
            try
            {
                using (var response = await telvonexConnectClient.SendAsync(getAccessTokenRequest))
                {
                    // Parsed before the status check so that failed responses also report their
                    // correlation ID.
                    correlationId = ParseCorrelationId(response);
                    var correlationIdValue = FormatCorrelationId(correlationId);
                    if (!response.IsSuccessStatusCode)
                    {
                        Log.Warn($"Failed to fetch access token, unsuccessful request{correlationIdValue}: {(int)response.StatusCode} {response.ReasonPhrase}");

                        error = $"Failed to fetch access token with status: {(int)response.StatusCode} and reason: {response.ReasonPhrase}";
                        // The finally block still runs after this return, so telemetry carries
                        // this error text with Success set to False.
                        return null;
                    }

                    Log.Info($"Successfully fetched token{correlationIdValue}");
                    var content = await response.Content.ReadAsStringAsync();

                    // Only this success path writes the cached field; the return after the try
                    // block yields it.
                    accessToken = JsonConvert.DeserializeObject<AccessToken>(content);
                    requestSucceeded = true;
                }
            }
            catch (Exception ex)
            {
                Log.Warn($"Failed to get Cognito access token: {ex}");

                // Telemetry
                telemetryProperties.Add(TelemetryProperty.UnknownError, ex.ToString());
                // The exception text is a separate property; the finally block then adds the
                // still-empty Error value and Success=False alongside it.
                return null;
            }
            finally
            {
                // Telemetry
                sw.Stop();
                var propertiesToAdd = new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.CorrelationId, correlationId },
                    { TelemetryProperty.Error, error },
                    { TelemetryProperty.Success, requestSucceeded.ToString() },
                    { TelemetryProperty.Duration, FormatElapsedTime(sw.Elapsed) }
                };
                AddTelemetryProperties(telemetryProperties, propertiesToAdd);
                CA.Core.Telemetering.Telemetry.Event(TelemetryCategory.Core, "LoginGetAccessToken", telemetryProperties);
            }

            return accessToken;
        }

        /// <summary>
        /// Drops the cached token so the next GetAccessTokenAsync call requests a new one even if
        /// the old one had not expired.
        /// </summary>
        public void ForgetAccessToken()
        {
            Log.Info($"Forgetting Cognito access token");
            accessToken = null;
        }

        /// <summary>
        /// The parameter shadows the cached field, so this method uses only the token the caller
        /// passes and never refreshes it. The token must not be null, since its TokenString is read
        /// before any check. Every failure path returns a new empty list, so an empty result does
        /// not by itself mean there are no organizations. Once the token is read, one
        /// LoginGetOrganizations event is sent per call.
        /// </summary>
        public async Task<IReadOnlyList<Organization>> GetOrganizationsAsync(AccessToken accessToken)
        {
            var organizationAcxToken = accessToken.TokenString;

            // Telemetry
            var telemetryProperties = new TelemetryProperties();
            bool requestSucceeded = false;
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            if (string.IsNullOrEmpty(organizationAcxToken))
            {
                Log.Warn($"Failed to fetch access token, unsuccessful decryption");

                sw.Stop();

                var propertiesToAdd = new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.Error, "Failed to fetch access token, unsuccessful decryption." },
                    { TelemetryProperty.Success, requestSucceeded.ToString() },
                    { TelemetryProperty.Duration, FormatElapsedTime(sw.Elapsed) }
                };
                AddTelemetryProperties(telemetryProperties, propertiesToAdd);
                CA.Core.Telemetering.Telemetry.Event(TelemetryCategory.Core, "LoginGetOrganizations", telemetryProperties);

                return new List<Organization>();
            }

            // Besides the bearer token this endpoint is sent a client key header; the JSON query
            // body comes from the helper.
            using var request = new HttpRequestMessage
            {
                RequestUri = new Uri(TelvonexConnectHelper.AcxGraphqlUrl),
                Method = HttpMethod.Post,
                Headers =
                {
                    { "Authorization", $"Bearer {organizationAcxToken}" },
                    { "acx-client-key", TelvonexConnectHelper.ClientAcxKey },
                },
                Content = new StringContent(TelvonexConnectHelper.GetOrganizationsQueryBody(), Encoding.UTF8, "application/json"),
            };

            var correlationId = string.Empty;
            var error = string.Empty;

            try
            {
                using var response = await telvonexConnectClient.SendAsync(request);

                correlationId = ParseCorrelationId(response);
                var correlationIdValue = FormatCorrelationId(correlationId);
                if (!response.IsSuccessStatusCode)
                {
                    Log.Warn($"Failed to fetch organizations, unsuccessful request: {(int)response.StatusCode}:{response.ReasonPhrase}");

                    error = $"Failed to fetch organizations with status: {(int)response.StatusCode} and reason: {response.ReasonPhrase}";
                    return new List<Organization>();
                }


                var content = await response.Content.ReadAsStringAsync();
                // JsonConvert returns null for an empty or null JSON body, which is why the checks
                // below use null-conditional access on the result.
                var organizationResponse = JsonConvert.DeserializeObject<GraphQlResponse<Organization>>(content, new GraphQlConverter<Organization>());

                // A response with a success status can still carry GraphQL errors, so a non-empty
                // Errors array is treated as failure; each message is logged on its own and the
                // whole array is serialized into the telemetry Error property.
                if (organizationResponse?.Errors != null && organizationResponse.Errors.Length > 0)
                {
                    foreach (var myError in organizationResponse.Errors)
                        Log.Warn($"Failed to fetch organizations, unsuccessful request{correlationIdValue}: {myError.Message}");

                    error = JsonConvert.SerializeObject(organizationResponse?.Errors);
                    return new List<Organization>();
                }
                // Reached with no errors but also no data, which is treated as a failure as well.
                if (organizationResponse?.Data == null)
                {
                    Log.Warn($"Failed to fetch organizations, request{correlationIdValue} had null GraphQL data");

                    error = $"Failed to fetch organizations, request had null GraphQL data";
                    return new List<Organization>();
                }
                Log.Info($"Successfully fetched organizations{correlationIdValue}");
                requestSucceeded = true;

                // The content has already been read into Data, so disposing the response on
                // leaving the block does not affect the returned list.
                return organizationResponse.Data;
            }
            catch (Exception ex)
            {
                Log.Warn($"Failed to list organizations: {ex}");

                // Telemetry
                telemetryProperties.Add(TelemetryProperty.UnknownError, ex.ToString());
                return new List<Organization>();
            }
            finally
            {
                // Telemetry
                sw.Stop();
                var propertiesToAdd = new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.CorrelationId, correlationId },
                    { TelemetryProperty.Error, error },
                    { TelemetryProperty.Success, requestSucceeded.ToString() },
                    { TelemetryProperty.Duration, FormatElapsedTime(sw.Elapsed) }
                };
                AddTelemetryProperties(telemetryProperties, propertiesToAdd);
                CA.Core.Telemetering.Telemetry.Event(TelemetryCategory.Core, "LoginGetOrganizations", telemetryProperties);
            }
        }

        /// <summary>
        /// Follows the same steps as GetOrganizationsAsync against the inventory endpoint, scoped
        /// to orgId, which goes into both the query body and telemetry. Telemetry is throttled: an
        /// event is sent only if more than three seconds have passed since the last one, except
        /// that exceptions are always reported.
        /// </summary>
        public async Task<IReadOnlyList<Server>> GetServersAsync(string orgId, AccessToken accessToken)
        {
            var organizationAcxToken = accessToken.TokenString;

            // Telemetry
            var telemetryProperties = new TelemetryProperties();
            bool getServersSuccess = false;
            // Decided once at the start; if the last event went out at t=0, a call at t=2s sends
            // nothing unless it throws, while a call at t=4s sends.
            bool telemetrySendingAllowed = lastGetServersTelemetrySent.AddSeconds(getServersTelemetryDelayInSeconds) < DateTime.Now;
            Stopwatch sw = new Stopwatch();
            sw.Start();

            if (string.IsNullOrEmpty(organizationAcxToken))
            {
                Log.Warn($"Failed to fetch access token, unsuccessful decryption");

                sw.Stop();

                if (telemetrySendingAllowed)
                {
                    var propertiesToAdd = new Dictionary<TelemetryProperty, string>
                    {
                        { TelemetryProperty.Error, "Failed to fetch access token, unsuccessful decryption." },
                        { TelemetryProperty.Success, getServersSuccess.ToString() },
                        { TelemetryProperty.IdOrganization, orgId },
                        { TelemetryProperty.Duration, FormatElapsedTime(sw.Elapsed) }
                    };
                    AddTelemetryProperties(telemetryProperties, propertiesToAdd);
                    CA.Core.Telemetering.Telemetry.Event(TelemetryCategory.Core, "LoginGetServers", telemetryProperties);
                    // The timestamp moves only when an event is actually sent, so suppressed calls
                    // do not push the window forward.
                    lastGetServersTelemetrySent = DateTime.Now;
                }

                return new List<Server>();
            }

            using var request = new HttpRequestMessage
            {
                RequestUri = new Uri(TelvonexConnectHelper.AcsInventoryGraphqlUrl),
                Method = HttpMethod.Post,
                Headers =
                {
                    { "Authorization", $"Bearer {organizationAcxToken}" },
                },
                Content = new StringContent(TelvonexConnectHelper.GetServersQueryBody(orgId), Encoding.UTF8, "application/json"),
            };

            var correlationId = string.Empty;
            var error = string.Empty;

            try
            {
                using var response = await telvonexConnectClient.SendAsync(request);

                correlationId = ParseCorrelationId(response);
                var correlationIdValue = FormatCorrelationId(correlationId);
                if (!response.IsSuccessStatusCode)
                {
                    Log.Warn($"Failed to fetch servers, unsuccessful request: {(int)response.StatusCode} {response.ReasonPhrase}");

                    error = $"Failed to fetch servers with status: {(int)response.StatusCode} and reason: {response.ReasonPhrase}";
                    return new List<Server>();
                }


                var content = await response.Content.ReadAsStringAsync();
                var serverResponse = JsonConvert.DeserializeObject<GraphQlResponse<Server>>(content, new GraphQlConverter<Server>());

                if (serverResponse?.Errors != null && serverResponse.Errors.Length > 0)
                {
                    foreach (var myError in serverResponse.Errors)
                        Log.Warn($"Failed to fetch servers, unsuccessful request{correlationIdValue}: {myError.Message}");

                    error = JsonConvert.SerializeObject(serverResponse?.Errors);
                    return new List<Server>();
                }
                if (serverResponse?.Data == null)
                {
                    Log.Warn($"Failed to fetch servers, request{correlationIdValue} had null GraphQL data");

                    error = $"Failed to fetch servers, request had null GraphQL data";
                    return new List<Server>();
                }
                Log.Info($"Successfully fetched servers{correlationIdValue}");
                getServersSuccess = true;

                return serverResponse.Data;
            }
            catch (Exception ex)
            {
                Log.Warn($"Failed to list servers: {ex}");

                // Telemetry
                telemetryProperties.Add(TelemetryProperty.UnknownError, ex.ToString());
                // Overrides the throttle so an exception always reaches telemetry; the send in
                // finally then restarts the window.
                telemetrySendingAllowed = true;
                return new List<Server>();
            }
            finally
            {
                sw.Stop();
                if (telemetrySendingAllowed)
                {
                    var propertiesToAdd = new Dictionary<TelemetryProperty, string>
                    {
                        { TelemetryProperty.CorrelationId, correlationId },
                        { TelemetryProperty.Error, error },
                        { TelemetryProperty.Success, getServersSuccess.ToString() },
                        { TelemetryProperty.IdOrganization, orgId },
                        { TelemetryProperty.Duration, FormatElapsedTime(sw.Elapsed) }
                    };
                    AddTelemetryProperties(telemetryProperties, propertiesToAdd);
                    CA.Core.Telemetering.Telemetry.Event(TelemetryCategory.Core, "LoginGetServers", telemetryProperties);
                    // Set after the event, so the window is measured from this send.
                    lastGetServersTelemetrySent = DateTime.Now;
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Valid means a token is held and it is not expiring within expirationMargin; either
        /// failing forces a new fetch.
        /// </summary>
        private bool IsTokenValid()
        {
            if (AccessToken.HoldsNull(accessToken))
                return false;

            return !accessToken.IsExpiredOrIsExpiringIn(expirationMargin);
        }

        /// <summary>
        /// The Telvonex-specific header wins over the generic one. If a header has several values, only
        /// the first is kept. With neither header present, an empty string is returned.
        /// </summary>
        private static string ParseCorrelationId(HttpResponseMessage response)
        {
            if (response.Headers.TryGetValues("X-Telvonex-Correlation-Id", out var correlationIdValues)
                || response.Headers.TryGetValues("X-Correlation-Id", out correlationIdValues))
            {
                return correlationIdValues.First();
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies each entry into the property set, skipping null values; empty strings such as an
        /// unset correlation ID or error are still added. Returns the same instance it was given, a
        /// value the callers here ignore.
        /// </summary>
        private TelemetryProperties AddTelemetryProperties(TelemetryProperties telemetryProperties, Dictionary<TelemetryProperty, string> propertiesToAdd)
        {
            foreach (var property in propertiesToAdd)
            {
                if (property.Value != null)
                    telemetryProperties.Add(property.Key, property.Value);
            }

            return telemetryProperties;
        }

        /// <summary>
        /// Uses only the Minutes, Seconds and Milliseconds components, so hours are dropped; 1 min
        /// 2.045 s gives "01:02:45" and 3.250 s gives "00:03:250", because the last field pads to
        /// two digits but does not cut longer values.
        /// </summary>
        private string FormatElapsedTime(TimeSpan elapsedTime)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", elapsedTime.Minutes, elapsedTime.Seconds, elapsedTime.Milliseconds);
        }

        /// <summary>
        /// Produces a suffix with a leading space for appending to log messages, so "abc" gives "
        /// (correlation ID: abc)"; an empty ID still yields the brackets.
        /// </summary>
        private string FormatCorrelationId(string correlationId)
        {
            return $" (correlation ID: {correlationId})";
        }

        #endregion
    }
}
