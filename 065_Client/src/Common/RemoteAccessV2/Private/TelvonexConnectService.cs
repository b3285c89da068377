/*
 * Gets an access token by sending a decrypted security identifier as cookies to a token endpoint,
 * caches it, and reuses it until it is within 15 seconds of expiry. Callers pass a token's bearer
 * string to two GraphQL endpoints, one listing organizations and one listing an organization's
 * servers. Each Get method sends one request on the shared HttpClient, reads a correlation ID from
 * the response headers for logging, may call itself once more with isRetry set, and reports a
 * telemetry event from its finally block. Cancel stops in-flight requests and swaps in a fresh
 * client. The cached token and the server-telemetry timestamp are instance state shared across
 * calls.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;

using CA.Core.Security.Cryptography;
using CA.Core.Telemetering;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Common.SecureRemoteAccessV2.Private;

using Log = Telvonex.Core.Logging.Log;

namespace Client.Common.RemoteAccessV2.Private
{
    /// <summary>
    /// The HTTP client, cached token and throttle timestamp below are instance fields, so every
    /// caller of one instance shares them, and Cancel affects requests started by any caller.
    /// </summary>
    [SingleInstance]
    class TelvonexConnectService : ITelvonexConnectService
    {
        /// <summary>
        /// Cookies are turned off so the Cookie header written by hand in GetAccessTokenAsync is
        /// what gets sent, and no cookie container carries cookies from one response into later
        /// requests.
        /// </summary>
        private HttpClientHandler telvonexConnectClientHandler;
        /// <summary>
        /// Built with disposeHandler true, so disposing the client also disposes this handler;
        /// Cancel relies on that and builds a new handler each time.
        /// </summary>
        private HttpClient telvonexConnectClient;

        /// <summary>
        /// Overwritten by each successful token fetch, read back while IsTokenValid holds, and
        /// cleared by ForgetAccessToken.
        /// </summary>
        private AccessToken accessToken;

        /// <summary>
        /// Used by IsTokenValid: a token that expires in 10 seconds already counts as expired, so a
        /// new one is fetched instead of one that could lapse mid-request.
        /// </summary>
        private readonly System.TimeSpan expirationMargin = System.TimeSpan.FromSeconds(15); 
        /// <summary>
        /// Throttles LoginGetServers events. For example, if the last event was sent at 10:00:00, a
        /// call at 10:00:02 computes 10:00:03 &lt; 10:00:02, which is false, so that call sends no
        /// telemetry unless it hits an exception.
        /// </summary>
        private readonly int getServersTelemetryDelayInSeconds = 3;
        private System.DateTime lastGetServersTelemetrySent = System.DateTime.Now.AddDays(-1); // Ensure sent the first time

        public TelvonexConnectService()
        {
            telvonexConnectClientHandler = new HttpClientHandler() { UseCookies = false };
            telvonexConnectClient = new HttpClient(telvonexConnectClientHandler, true);

            Log.Info("Created new Telvonex Connect client");
        }

        /// <summary>
        /// Pending SendAsync calls end with OperationCanceledException, which the Get methods treat
        /// as a cancellation and report no telemetry for. A new client replaces the disposed one.
        /// </summary>
        public void Cancel()
        {
            Log.Debug("Canceling ongoing Telvonex Connect request...");
            telvonexConnectClient?.CancelPendingRequests();

            telvonexConnectClient?.Dispose();
            // The old handler was disposed together with the old client, so a fresh handler with
            // the same cookie setting is needed before a new client can be built.
            telvonexConnectClientHandler = new HttpClientHandler() { UseCookies = false };

            telvonexConnectClient = new HttpClient(telvonexConnectClientHandler, true);
        }

        /// <summary>
        /// This function returns null if the token call failed!
        /// </summary>
        public async Task<AccessToken> GetAccessTokenAsync(EncryptedString securityIdentifier, bool isRetry = false)
        {
            // A cached token that is still valid returns at once, with no request, log of
            // acquisition or telemetry event.
            if (IsTokenValid())
            {
                Log.Debug("Reusing access token");
                return accessToken;
            }
            
            var telemetryProperties = new TelemetryProperties();
            var requestSucceeded = false; 
            var sendTelemetry = true; // To not send telemetry when cancelling request.
            var sw = new Stopwatch();
            sw.Start();
            
            Log.Info("Acquiring new access token");

            // A null identifier returns null before any request and sends no telemetry event.
            if (securityIdentifier is null)
            {
                Log.Warn($"Failed to fetch access token, null identifier");
                return null;
            }

            // A decryption failure sends a reduced event without correlation ID or IsRetry and
            // returns null without retrying, since a second attempt would fail the same way.
            if (!securityIdentifier.TryDecrypt(out var decryptedSecurityIdentifier))
            {
                Log.Warn("Failed to fetch security identifier, unsuccessful decryption");
                
                sw.Stop();
                var telemetryPropertyBag = new System.Collections.Generic.Dictionary<TelemetryProperty, string> {
                    { TelemetryProperty.ErrorDescription, ("Failed to fetch security identifier, unsuccessful decryption") },
                    { TelemetryProperty.RequestSucceeded, requestSucceeded.ToString() },
                    { TelemetryProperty.RequestTime, sw.Elapsed.ToString() }
                };
                telemetryProperties.AddRange(telemetryPropertyBag);
                Telemetry.Event(TelemetryCategory.Login, "LoginGetAccessToken", telemetryProperties, false, false);
                return null;
            }

            // The same decrypted identifier is sent under two cookie names in one header.
            var httpRequestMessage = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                Headers =
                    { { "Cookie", $"{TelvonexConnectHelper.SecurityIdentifierCookieName}={decryptedSecurityIdentifier}; session.sid={decryptedSecurityIdentifier}" } },
                RequestUri = new System.Uri(TelvonexConnectHelper.TelvonexConnectTokenUrl),
            };

            // Both start empty so the finally block always has values to report, even when the
            // request throws before any response arrives.
            string correlationId = string.Empty;
            string error = string.Empty;

            try
            {
                using (var response = await telvonexConnectClient.SendAsync(httpRequestMessage))
                {
                    correlationId = ParseCorrelationId(response);
                    string formattedCorrelationId = FormatCorrelationId(correlationId);
                    if (!response.IsSuccessStatusCode)
                    {
                        Log.Warn($"Failed to fetch access token, unsuccessful request{formattedCorrelationId}: {(int)response.StatusCode} {response.ReasonPhrase}");
                        error = $"Failed to fetch access token with status: {(int)response.StatusCode} and reason: {response.ReasonPhrase}";
                        sw.Stop();
                        // On the first failure the method calls itself with isRetry true, which
                        // returns null on a second failure, so at most two requests are made. The
                        // nested call reports its own event, and then this call's finally still
                        // sends one with IsRetry False and RequestSucceeded False, so a
                        // failed-then-retried fetch yields two events.
                        return isRetry ? null : await GetAccessTokenAsync(securityIdentifier, true);
                    }

                    Log.Info($"Successfully fetched token{formattedCorrelationId}");
                    var jsonString = await response.Content.ReadAsStringAsync();
                    // The deserialized token replaces the cache before the finally block runs, so
                    // a later call can reuse it through IsTokenValid.
                    accessToken = JsonConvert.DeserializeObject<AccessToken>(jsonString);
                    requestSucceeded = true;
                }
            }
            catch (System.OperationCanceledException)
            {
                // Clearing sendTelemetry here keeps the finally block from reporting a
                // cancellation, such as one caused by Cancel, as a failure.
                Log.Warn($"{nameof(GetAccessTokenAsync)} was canceled");
                sendTelemetry = false;
                return null;
            }
            catch (System.Exception e)
            {
                // Exceptions other than cancellation get the same single retry as an unsuccessful
                // status, and the exception text goes into this attempt's telemetry.
                Log.Warn($"Failed to get Cognito access token: {e}");
                telemetryProperties.Add(TelemetryProperty.ExceptionType, e.ToString());
                sw.Stop();
                return isRetry ? null : await GetAccessTokenAsync(securityIdentifier, true);
            }
            finally
            {
                // Runs after every return inside the try, including after an awaited retry has
                // finished, so a retry's event is always sent before this attempt's event.
                sw.Stop();
                if (sendTelemetry)
                {
                    var telemetryPropertyBag = new System.Collections.Generic.Dictionary<TelemetryProperty, string> {
                        { TelemetryProperty.CorrelationId, (correlationId) },
                        { TelemetryProperty.ErrorDescription, (error) },
                        { TelemetryProperty.RequestSucceeded, requestSucceeded.ToString() },
                        { TelemetryProperty.RequestTime, sw.Elapsed.ToString() },
                        { TelemetryProperty.IsRetry, isRetry.ToString() }
                    };
                    telemetryProperties.AddRange(telemetryPropertyBag);
                    Telemetry.Event(TelemetryCategory.Login, "LoginGetAccessToken", telemetryProperties,
                        false, false);
                }
            }

            // Reached only after a successful response, and returns the freshly cached token.
            return accessToken;
        }

        public void ForgetAccessToken()
        {
            // Clearing the cache makes the next GetAccessTokenAsync call fetch a new token
            // whatever the old token's expiry.
            if (accessToken == null) { return; }
            
            Log.Info("Forgetting Cognito access token");
            accessToken = null;
        }

        public async Task<System.Collections.Generic.IReadOnlyList<Organization>> GetOrganizationsAsync(AccessToken accessToken, bool isRetry = false)
        {
            // The parameter hides the cached field, so only the token the caller passes is used,
            // and a null AccessToken object throws here before any telemetry starts.
            string token = accessToken.TokenString;

            TelemetryProperties telemetryProperties = new TelemetryProperties();

            bool requestSucceeded = false;
            bool sendTelemetry = true; // To not send telemetry when cancelling request.
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // An empty token string sends no request: a reduced event is reported and an empty
            // list is returned.
            if (string.IsNullOrEmpty(token))
            {
                Log.Warn($"Failed to fetch access token, unsuccessful decryption");
                sw.Stop();
                var telemetryPropertyBag = new System.Collections.Generic.Dictionary<TelemetryProperty, string> {
                    { TelemetryProperty.ErrorDescription, ("Failed to fetch access token, unsuccessful decryption.") },
                    { TelemetryProperty.RequestSucceeded, requestSucceeded.ToString() },
                    { TelemetryProperty.RequestTime, sw.Elapsed.ToString() }
                };
                telemetryProperties.AddRange(telemetryPropertyBag);
                Telemetry.Event(TelemetryCategory.Login, "LoginGetOrganizations", telemetryProperties, false, false);
                return new System.Collections.Generic.List<Organization>();
            }

            var httpRequestMessage = new HttpRequestMessage
            {
                RequestUri = new System.Uri(TelvonexConnectHelper.AcxGraphqlUrl),
                Method = HttpMethod.Post,
                Headers = { 
                    { "Authorization", $"Bearer {token}" },
                    { "acx-client-key", TelvonexConnectHelper.ClientAcxKey }
                },
                Content = new StringContent(TelvonexConnectHelper.GetOrganizationsQueryBody(), Encoding.UTF8, "application/json")
            };

            string correlationId = string.Empty;
            string error = string.Empty;
            
            try
            {
                using (var response = await telvonexConnectClient.SendAsync(httpRequestMessage))
                {
                    correlationId = ParseCorrelationId(response);
                    string formattedCorrelationId = FormatCorrelationId(correlationId);
                    // An unsuccessful status is retried once. On the retry, a second failure
                    // returns an empty list, and the outer finally still reports its own failed
                    // event.
                    if (!response.IsSuccessStatusCode)
                    {
                        Log.Warn($"Failed to fetch organizations, unsuccessful request: {(int)response.StatusCode}:{response.ReasonPhrase}");
                        error = $"Failed to fetch organizations with status: {(int)response.StatusCode} and reason: {response.ReasonPhrase}";
                        sw.Stop();
                        return isRetry ? new System.Collections.Generic.List<Organization>() : await GetOrganizationsAsync(accessToken, true);
                    }

                    var jsonString = await response.Content.ReadAsStringAsync();
                    // The custom GraphQlConverter turns the response JSON into Errors and Data,
                    // and those two members decide the outcome below.
                    GraphQlResponse<Organization> result = JsonConvert.DeserializeObject<GraphQlResponse<Organization>>(jsonString, new GraphQlConverter<Organization>());
                    
                    // GraphQL errors can arrive in a response with a success status. Each message
                    // is logged, the whole array is serialized into the telemetry error field, and
                    // the request is retried once.
                    if (result?.Errors != null && result.Errors.Length > 0)
                    {
                        foreach (var graphError in result.Errors)
                        {
                            Log.Warn($"Failed to fetch organizations, unsuccessful request{formattedCorrelationId}: {graphError.Message}");
                        }
                        error = JsonConvert.SerializeObject(result?.Errors);
                        sw.Stop();
                        return isRetry ? new System.Collections.Generic.List<Organization>() : await GetOrganizationsAsync(accessToken, true);
                    }
                    
                    // A response with neither errors nor data is also retried once, and returns an
                    // empty list if the retry fails the same way.
                    if (result?.Data == null)
                    {
                        Log.Warn($"Failed to fetch organizations, request{formattedCorrelationId} had null GraphQL data");
                        error = "Failed to fetch organizations, request had null GraphQL data";
                        sw.Stop();
                        return isRetry ? new System.Collections.Generic.List<Organization>() : await GetOrganizationsAsync(accessToken, true);
                    }
                    
                    Log.Info($"Successfully fetched organizations{formattedCorrelationId}");
                    requestSucceeded = true;
                    // Only this path sets requestSucceeded, so the finally block reports success
                    // just for a response that holds data.
                    return result.Data;
                }
            }
            catch (System.OperationCanceledException)
            {
                Log.Warn($"{nameof(GetOrganizationsAsync)} was canceled");
                sendTelemetry = false;
                // A cancelled organization fetch returns null, while other failures here return an
                // empty list, so callers see two different empty results.
                return null;
            }
            catch (System.Exception e)
            {
                // Unlike the status, GraphQL-error and null-data cases, an exception here is not
                // retried. It is recorded in telemetry and an empty list is returned.
                Log.Warn($"Failed to list organizations: {e}");
                telemetryProperties.Add(TelemetryProperty.ExceptionType, e.ToString());
                return new System.Collections.Generic.List<Organization>();
            }
            finally
            {
                sw.Stop();
                if (sendTelemetry)
                {
                    var telemetryPropertyBag = new System.Collections.Generic.Dictionary<TelemetryProperty, string> {
                        { TelemetryProperty.CorrelationId, (correlationId) },
                        { TelemetryProperty.ErrorDescription, (error) },
                        { TelemetryProperty.RequestSucceeded, requestSucceeded.ToString() },
                        { TelemetryProperty.RequestTime, sw.Elapsed.ToString() },
                        { TelemetryProperty.IsRetry, isRetry.ToString() }
                    };
                    telemetryProperties.AddRange(telemetryPropertyBag);
                    Telemetry.Event(TelemetryCategory.Login, "LoginGetOrganizations", telemetryProperties, false, false);
                }
            }
        }

        public async Task<System.Collections.Generic.IReadOnlyList<Server>> GetServersAsync(OrganizationId orgId, AccessToken accessToken, bool isRetry = false)
        {
            // As in GetOrganizationsAsync, the parameter hides the cached token field, and a null
            // argument throws here.
            string token = accessToken.TokenString;

            TelemetryProperties telemetryProperties = new TelemetryProperties();

            bool requestSucceeded = false;
            // Decided once per call, before any request, so a nested retry that updates the
            // timestamp does not stop this call's own event from being sent.
            bool sendTelemetry = lastGetServersTelemetrySent.AddSeconds(getServersTelemetryDelayInSeconds) < System.DateTime.Now;
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // The empty-token path follows the same throttle and moves the timestamp only when it
            // actually sends an event.
            if (string.IsNullOrEmpty(token))
            {
                Log.Warn($"Failed to fetch access token, unsuccessful decryption");
                sw.Stop();
                if (sendTelemetry)
                {
                    var telemetryPropertyBag = new System.Collections.Generic.Dictionary<TelemetryProperty, string> {
                        { TelemetryProperty.ErrorDescription, ("Failed to fetch access token, unsuccessful decryption.") },
                        { TelemetryProperty.RequestSucceeded, requestSucceeded.ToString() },
                        { TelemetryProperty.TelvonexNodeId, (orgId.ToString()) },
                        { TelemetryProperty.RequestTime, sw.Elapsed.ToString() }
                    };
                    telemetryProperties.AddRange(telemetryPropertyBag);
                    Telemetry.Event(TelemetryCategory.Login, "LoginGetServers", telemetryProperties, false, false);
                    lastGetServersTelemetrySent = System.DateTime.Now;
                }
                return new System.Collections.Generic.List<Server>();
            }
            
            var httpRequestMessage = new HttpRequestMessage
            {
                RequestUri = new System.Uri(TelvonexConnectHelper.VmsApiGraphQlUrl),
                Method = HttpMethod.Post,
                Headers = { 
                    { "Authorization", $"Bearer {token}" },
                    { "X-Telvonex-Nodes", $"{orgId}" }
                },
                Content = new StringContent(TelvonexConnectHelper.GetServersQueryBody(orgId), Encoding.UTF8, "application/json")
            };

            string correlationId = string.Empty;
            string error = string.Empty;

            try
            {
                using (var response = await telvonexConnectClient.SendAsync(httpRequestMessage))
                {
                    correlationId = ParseCorrelationId(response);
                    string formattedCorrelationId = FormatCorrelationId(correlationId);
                    if (!response.IsSuccessStatusCode)
                    {
                        Log.Warn($"Failed to fetch servers, unsuccessful request{formattedCorrelationId}: {(int)response.StatusCode} {response.ReasonPhrase}");
                        error = $"Failed to fetch servers with status: {(int)response.StatusCode} and reason: {response.ReasonPhrase}";
                        sw.Stop();
                        return isRetry ? new System.Collections.Generic.List<Server>() : await GetServersAsync(orgId, accessToken, true);
                    }
                    
                    var jsonString = await response.Content.ReadAsStringAsync();
                    GraphQlResponse<Server> result = JsonConvert.DeserializeObject<GraphQlResponse<Server>>(jsonString, new GraphQlConverter<Server>());
                    
                    if (result?.Errors != null && result.Errors.Length > 0)
                    {
                        foreach (var graphError in result.Errors)
                        {
                            Log.Warn($"Failed to fetch servers, unsuccessful request{formattedCorrelationId}: {graphError.Message}");
                        }
                        error = JsonConvert.SerializeObject(result?.Errors);
                        sw.Stop();
                        return isRetry ? new System.Collections.Generic.List<Server>() : await GetServersAsync(orgId, accessToken, true);
                    }
                    
                    if (result?.Data == null)
                    {
                        Log.Warn($"Failed to fetch servers, request{formattedCorrelationId} had null GraphQL data");
                        error = "Failed to fetch servers, request had null GraphQL data";
                        sw.Stop();
                        return isRetry ? new System.Collections.Generic.List<Server>() : await GetServersAsync(orgId, accessToken, true);
                    }
                    
                    Log.Info($"Successfully fetched servers{formattedCorrelationId}");
                    requestSucceeded = true;
                    return result.Data;
                }
            }
            catch (System.OperationCanceledException)
            {
                Log.Warn($"{nameof(GetServersAsync)} was canceled");
                sendTelemetry = false;
                // Cancellation gives an empty list here, whereas GetOrganizationsAsync returns
                // null on cancellation.
                return new System.Collections.Generic.List<Server>();
            }
            catch (System.Exception e)
            {
                Log.Warn($"Failed to list servers: {e}");
                telemetryProperties.Add(TelemetryProperty.ExceptionType, e.ToString());
                // Exceptions override the throttle, so every failing attempt is reported even
                // within three seconds of the last event.
                sendTelemetry = true;
                sw.Stop();
                // Unlike GetOrganizationsAsync, exceptions are retried here, once, with a second
                // failure returning an empty list.
                return isRetry ? new System.Collections.Generic.List<Server>() : await GetServersAsync(orgId, accessToken, true);
            }
            finally
            {
                sw.Stop();
                if (sendTelemetry)
                {
                    var telemetryPropertyBag = new System.Collections.Generic.Dictionary<TelemetryProperty, string> {
                        { TelemetryProperty.CorrelationId, (correlationId) },
                        { TelemetryProperty.ErrorDescription, (error) },
                        { TelemetryProperty.RequestSucceeded, requestSucceeded.ToString() },
                        { TelemetryProperty.TelvonexNodeId, (orgId.ToString()) },
                        { TelemetryProperty.RequestTime, sw.Elapsed.ToString() },
                        { TelemetryProperty.IsRetry, isRetry.ToString() }
                    };
                    telemetryProperties.AddRange(telemetryPropertyBag);
                    Telemetry.Event(TelemetryCategory.Login, "LoginGetServers", telemetryProperties, false, false);
                    // Every event sent moves the throttle window, including events from a nested
                    // retry call.
                    lastGetServersTelemetrySent = System.DateTime.Now;
                }
            }
        }

        #region Private methods

        private bool IsTokenValid()
        {
            // The null check has to come before the expiry check, since the expiry check is called
            // on the token object itself.
            if (AccessToken.HoldsNull(accessToken)) { return false; }
            return !accessToken.IsExpiredOrIsExpiringIn(expirationMargin);
        }

        private static string ParseCorrelationId(HttpResponseMessage response)
        {
            // X-Telvonex-Correlation-Id takes precedence over X-Correlation-Id. Only response headers
            // are searched, not content headers, and only the first value is kept. With neither
            // header present, the ID is empty.
            if (response.Headers.TryGetValues("X-Telvonex-Correlation-Id", out IEnumerable<string> correlationId) ||
                response.Headers.TryGetValues("X-Correlation-Id", out correlationId))
            {
                // Only the first header value is kept when a header repeats.
                return correlationId.First();
            }
            return string.Empty;
        }

        private string FormatCorrelationId(string correlationId)
        {
            // Gives text only for log lines. For example "abc" becomes " (correlation ID: abc)",
            // and an empty ID still yields " (correlation ID: )". Telemetry gets the raw ID
            // instead.
            return " (correlation ID: " + correlationId + ")";
        }

        #endregion
    }
}
