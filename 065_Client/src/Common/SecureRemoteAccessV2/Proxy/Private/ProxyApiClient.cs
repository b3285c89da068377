/*
 * Talks to a proxy service's HTTP API on localhost at a given port, with one async method per
 * endpoint: configuration, long poll, access token, and adding or removing a target. Each method
 * builds a new request, taking the URL and JSON body from ProxyApiHelper, and sends it with the
 * cancellation token given to the constructor. On an unsuccessful status or a non-fatal exception,
 * a method retries once by calling itself with isRetry set. It then records the outcome, duration
 * and errors as a telemetry event. Both HttpClients send the same Basic authorization header, and
 * Dispose releases both once no more calls will be made.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.SecureRemoteAccessV2.Private;
using CA.Core.Telemetering;

namespace Client.Common.SecureRemoteAccessV2.Proxy.Private
{
    internal class ProxyApiClient : IDisposable
    {
        /// <summary>
        /// Client for the short requests (config, token, target), so it keeps HttpClient's default
        /// timeout of 100 seconds.
        /// </summary>
        private readonly HttpClient proxyApiClient;
        /// <summary>
        /// Used only by GetLongPollAsync. Timeout is a per-instance setting, so a separate client
        /// is needed to let a long poll stay open without that limit.
        /// </summary>
        private readonly HttpClient proxyApiLongPollClient;
        /// <summary>
        /// Local port of the proxy's API. It only builds request URLs and is separate from the
        /// target port passed to DeleteTargetAsync.
        /// </summary>
        private readonly int proxyPort;
        /// <summary>
        /// Every request in this class uses this token. Cancelling it ends whatever request is in
        /// flight, including an open long poll, and each method then returns its failure value
        /// without retrying.
        /// </summary>
        private readonly CancellationToken ct;

        /// <summary>
        /// auth is encoded once per client here, so changing credentials means building a new
        /// instance.
        /// </summary>
        public ProxyApiClient(string auth, int port, CancellationToken ct)
        {
            this.proxyPort = port;
            this.ct = ct;

            proxyApiClient = new HttpClient
            {
                DefaultRequestHeaders =
                {
                    Authorization = EncodeAuthHeader(auth)
                }
            };

            // With an infinite timeout, a long poll ends only when the server responds, the
            // connection fails or ct is cancelled.
            proxyApiLongPollClient = new HttpClient
            {
                Timeout = Timeout.InfiniteTimeSpan,
                DefaultRequestHeaders =
                {
                    Authorization = EncodeAuthHeader(auth)
                }
            };
        }

        public void Dispose()
        {
            proxyApiClient?.Dispose();
            proxyApiLongPollClient?.Dispose();
        }

        /// <summary>
        /// Returns true when either attempt gets a success status. Unlike the long poll and token
        /// methods, it emits a telemetry event for every attempt, including successful ones.
        /// </summary>
        public async Task<bool> ConfigureProxyAsync(bool isRetry = false)
        {
            TelemetryProperties telemetryProperties = new TelemetryProperties();
            bool requestSucceeded = false;
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // A new request message is built on every call, including the retry, because
            // HttpClient refuses to send the same message instance twice.
            HttpRequestMessage httpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(ProxyApiHelper.ConfigPath(proxyPort)),
                Content = new StringContent(ProxyApiHelper.PostConfigBody(), Encoding.UTF8, "application/json")
            };

            string errors = string.Empty;
            try
            {
                using HttpResponseMessage response = await proxyApiClient.SendAsync(httpRequest, ct);
                // On a failure status, the body is read only to log it and to put it in the
                // telemetry description.
                if (!response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    Log.Warn($"Unsuccessful config POST request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}");
                    errors = $"Unsuccessful config POST request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}";

                    // The stopwatch is stopped before the retry is awaited, so this attempt's
                    // elapsed time leaves out the retry. The finally block's Stop then does
                    // nothing. The && short-circuits on a retry call: for example, a 503 leads to
                    // a call with isRetry true, and a 200 on that call makes this one return true.
                    // A second failure returns false without recursing, so at most two requests
                    // are sent.
                    sw.Stop();
                    // retry config post at most once
                    return !isRetry && await ConfigureProxyAsync(true);
                }

                requestSucceeded = true;
                return true;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // The filter sends only cancellations of ct here, and they are not retried. A
                // TaskCanceledException raised by the client's own timeout while ct is not
                // cancelled falls through to the next catch and is retried.
                Log.Info($"Config POST was cancelled");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Only exceptions that pass IsNotFatal are caught. Any others propagate after the
                // finally block has still sent telemetry.
                Log.Warn($"Failed POST config, exception: {ex}");
                telemetryProperties.Add(TelemetryProperty.SRAV2_PROXY_ERROR, ex.ToString());

                // Same retry pattern as for a failure status, so an exception on the first attempt
                // and a failure status on the second give false.
                sw.Stop();
                // retry config post at most once
                return !isRetry && await ConfigureProxyAsync(true);
            }
            finally
            {
                // This runs after any awaited retry has finished. That means the retry's telemetry
                // event is sent before this attempt's event.
                sw.Stop();
                Dictionary<TelemetryProperty, string> telemetryPropertiesToAdd = new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.SRAV2_PROXY_ERROR_DESCRIPTION, errors },
                    { TelemetryProperty.REQUEST_SUCCEEDED, $"{requestSucceeded}" },
                    { TelemetryProperty.ELAPSED_TIME, $"{sw.Elapsed}" },
                    { TelemetryProperty.IS_RETRY, $"{isRetry}" }
                };
                // errors stays empty unless a failure status was seen. Exception text goes under a
                // separate property added in the catch.
                AddTelemetryProperties(telemetryProperties, telemetryPropertiesToAdd);
                Telemetry.Event(TelemetryCategory.SRAV2, "ConfigureProxy", telemetryProperties);
            }
        }

        /// <summary>
        /// Returns true when the server answered with a success status on the first or retried
        /// attempt, and false on cancellation or on two failures. The response body is not read on
        /// success.
        /// </summary>
        public async Task<bool> GetLongPollAsync(bool isRetry = false)
        {
            TelemetryProperties telemetryProperties = new TelemetryProperties();
            bool requestSucceeded = false;
            bool hasExceptionOrError = false;
            Stopwatch sw = new Stopwatch();
            sw.Start();

            HttpRequestMessage httpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(ProxyApiHelper.LongPollPath(proxyPort))
            };

            string errors = string.Empty;
            try
            {
                using HttpResponseMessage response = await proxyApiLongPollClient.SendAsync(httpRequest, ct);
                // A failure status marks the attempt for telemetry. Successful polls send no
                // event, so frequent polling does not produce a stream of events.
                if (!response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    Log.Warn($"Unsuccessful long poll GET request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}");
                    errors = $"Unsuccessful long poll GET request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}";
                    hasExceptionOrError = true;

                    // Retrying here resends the GET at once. Any delay between polls, such as
                    // ProxyApiHelper.LongPollRetryDelay, is left to the caller.
                    sw.Stop();
                    // retry long poll at most once
                    return !isRetry && await GetLongPollAsync(true);
                }

                requestSucceeded = true;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                Log.Info($"Long poll GET was cancelled");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to GET long poll, exception: {ex}");
                telemetryProperties.Add(TelemetryProperty.SRAV2_PROXY_ERROR, ex.ToString());
                hasExceptionOrError = true;

                sw.Stop();
                // retry long poll at most once
                return !isRetry && await GetLongPollAsync(true);
            }
            finally
            {
                sw.Stop();
                // Only failed attempts report. A cancellation returns before hasExceptionOrError
                // is set, so it sends no event.
                if (hasExceptionOrError)
                {
                    Dictionary<TelemetryProperty, string> telemetryPropertiesToAdd = new Dictionary<TelemetryProperty, string>
                    {
                        { TelemetryProperty.SRAV2_PROXY_ERROR_DESCRIPTION, errors },
                        { TelemetryProperty.REQUEST_SUCCEEDED, $"{requestSucceeded}" },
                        { TelemetryProperty.ELAPSED_TIME, $"{sw.Elapsed}" },
                        { TelemetryProperty.IS_RETRY, $"{isRetry}" }
                    };
                    AddTelemetryProperties(telemetryProperties, telemetryPropertiesToAdd);
                    Telemetry.Event(TelemetryCategory.SRAV2, "GetLongPoll", telemetryProperties);
                }
            }

            // Reached only when the try block completes without returning, which means the
            // response had a success status.
            return true;
        }

        /// <summary>
        /// The token is checked before any request is built. Invalid input returns false without a
        /// retry and without telemetry.
        /// </summary>
        public async Task<bool> PostTokenAsync(AccessToken accessToken, bool isRetry = false)
        {
            // HoldsNull is called before accessToken is dereferenced. The log message treats it as
            // covering a null reference as well.
            if (AccessToken.HoldsNull(accessToken))
            {
                Log.Warn($"Invalid POST token input parameters, access token null or holds null");
                return false;
            }

            TelemetryProperties telemetryProperties = new TelemetryProperties();
            bool requestSucceeded = false;
            bool hasExceptionOrError = false;
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // An empty or null TokenString also returns false before the try block, so no
            // telemetry is emitted.
            string unencryptedToken = accessToken.TokenString;
            if (string.IsNullOrEmpty(unencryptedToken))
            {
                Log.Warn("Failed to POST access token, couldn't decrypt access token");
                return false;
            }

            // The token string goes into the JSON body through ProxyApiHelper.PostTokenBody.
            HttpRequestMessage httpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(ProxyApiHelper.TokenPath(proxyPort)),
                Content = new StringContent(ProxyApiHelper.PostTokenBody(unencryptedToken), Encoding.UTF8, "application/json")
            };

            string errors = string.Empty;
            try
            {
                using HttpResponseMessage response = await proxyApiClient.SendAsync(httpRequest, ct);
                if (!response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    Log.Warn($"Unsuccessful POST token request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}");
                    errors = $"Unsuccessful POST token request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}";
                    hasExceptionOrError = true;

                    sw.Stop();
                    // retry token post at most once
                    return !isRetry && await PostTokenAsync(accessToken, true);
                }

                // On success this method, like GetLongPollAsync, emits no telemetry.
                requestSucceeded = true;
                return true;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                Log.Info($"Access token POST was cancelled");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to POST access token, exception: {ex}");
                telemetryProperties.Add(TelemetryProperty.SRAV2_PROXY_ERROR, ex.ToString());
                hasExceptionOrError = true;

                sw.Stop();
                // retry token post at most once
                return !isRetry && await PostTokenAsync(accessToken, true);
            }
            finally
            {
                sw.Stop();
                if (hasExceptionOrError)
                {
                    Dictionary<TelemetryProperty, string> telemetryPropertiesToAdd = new Dictionary<TelemetryProperty, string>
                    {
                        { TelemetryProperty.SRAV2_PROXY_ERROR_DESCRIPTION, errors },
                        { TelemetryProperty.REQUEST_SUCCEEDED, $"{requestSucceeded}" },
                        { TelemetryProperty.ELAPSED_TIME, $"{sw.Elapsed}" },
                        { TelemetryProperty.IS_RETRY, $"{isRetry}" }
                    };
                    AddTelemetryProperties(telemetryProperties, telemetryPropertiesToAdd);
                    Telemetry.Event(TelemetryCategory.SRAV2, "PostAccessToken", telemetryProperties);
                }
            }
        }

        /// <summary>
        /// Returns the HTTP status code of the successful attempt, or -1 after cancellation or two
        /// failures. For example, a 500 followed by a 201 on the retry returns 201. No port is
        /// passed to PostTargetBody, so the body has no Port field.
        /// </summary>
        public async Task<int> PostTargetAsync(OrganizationId organizationId, InventoryId targetId, string protocol, bool isRetry = false)
        {
            TelemetryProperties telemetryProperties = new TelemetryProperties();
            bool requestSucceeded = false;
            bool hasExceptionOrError = false;
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The protocol string is passed through unchanged. ProxyApiHelper defines the values
            // TcpApiProtocol and TcpMediaProtocol.
            HttpRequestMessage httpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(ProxyApiHelper.TargetPath(proxyPort)),
                Content = new StringContent(ProxyApiHelper.PostTargetBody(organizationId, targetId, protocol), Encoding.UTF8, "application/json")
            };

            string errors = string.Empty;
            try
            {
                using HttpResponseMessage response = await proxyApiClient.SendAsync(httpRequest, ct);
                if (!response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    Log.Warn($"Unsuccessful target POST request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}");
                    errors = $"Unsuccessful target POST request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}";
                    hasExceptionOrError = true;

                    // -1 marks failure because successful status codes are always positive, so
                    // callers can tell the two apart.
                    sw.Stop();
                    // retry target post at most once
                    return isRetry ? -1 : await PostTargetAsync(organizationId, targetId, protocol, true);
                }

                requestSucceeded = true;

                // The success body is read only for the log line and is not parsed.
                string responseMessage = await response.Content.ReadAsStringAsync();
                Log.Info($"Successfully added SRAV2 target to SRA proxy service: {responseMessage}");
                return (int)response.StatusCode;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // Cancellation gives -1, the same value as a failed retry, so callers cannot tell
                // the two cases apart from the result.
                Log.Info($"Target POST was cancelled");
                return -1;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to POST target, exception: {ex}");
                telemetryProperties.Add(TelemetryProperty.SRAV2_PROXY_ERROR, ex.ToString());
                hasExceptionOrError = true;

                sw.Stop();
                // retry target post at most once
                return isRetry ? -1 : await PostTargetAsync(organizationId, targetId, protocol, true);
            }
            finally
            {
                sw.Stop();
                if (hasExceptionOrError)
                {
                    Dictionary<TelemetryProperty, string> telemetryPropertiesToAdd = new Dictionary<TelemetryProperty, string>
                    {
                        { TelemetryProperty.SRAV2_PROXY_ERROR_DESCRIPTION, errors },
                        { TelemetryProperty.REQUEST_SUCCEEDED, $"{requestSucceeded}" },
                        { TelemetryProperty.ORGANIZATION_ID, $"{organizationId}" },
                        { TelemetryProperty.ELAPSED_TIME, $"{sw.Elapsed}" },
                        { TelemetryProperty.IS_RETRY, $"{isRetry}" }
                    };
                    AddTelemetryProperties(telemetryProperties, telemetryPropertiesToAdd);
                    Telemetry.Event(TelemetryCategory.SRAV2, "PostProxyTarget", telemetryProperties);
                }
            }
        }

        /// <summary>
        /// port is the target's port as sent in the DELETE body, not proxyPort. It must be
        /// positive. Telemetry is emitted for every attempt, as in ConfigureProxyAsync.
        /// </summary>
        public async Task<bool> DeleteTargetAsync(OrganizationId organizationId, InventoryId targetId, int port, bool isRetry = false)
        {
            // Invalid identifiers or a port of zero or less return false before any request or
            // telemetry.
            if (organizationId.IsEmpty() || targetId.IsEmpty || port <= 0)
            {
                Log.Warn($"Invalid DELETE target input parameters: (orgId: {organizationId}, targetId: {targetId}, port: {port})");
                return false;
            }

            TelemetryProperties telemetryProperties = new TelemetryProperties();
            bool requestSucceeded = false;
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The DELETE goes to the same /target URL as the add. The target is identified only by
            // the JSON body of organization, target and port.
            HttpRequestMessage httpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Delete,
                RequestUri = new Uri(ProxyApiHelper.TargetPath(proxyPort)),
                Content = new StringContent(ProxyApiHelper.DeleteTargetBody(organizationId, targetId, port), Encoding.UTF8, "application/json")
            };

            string errors = string.Empty;
            try
            {
                using HttpResponseMessage response = await proxyApiClient.SendAsync(httpRequest, ct);
                if (!response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    Log.Warn($"Unsuccessful target DELETE request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}");
                    errors = $"Unsuccessful target DELETE request ({(int)response.StatusCode} {response.ReasonPhrase}): {responseContent}";

                    sw.Stop();
                    // retry target delete at most once
                    return !isRetry && await DeleteTargetAsync(organizationId, targetId, port, true);
                }

                requestSucceeded = true;
                return true;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                Log.Info($"Target DELETE was cancelled");
                return false;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to DELETE target, exception: {ex}");
                telemetryProperties.Add(TelemetryProperty.SRAV2_PROXY_ERROR, ex.ToString());

                sw.Stop();
                // retry target delete at most once
                return !isRetry && await DeleteTargetAsync(organizationId, targetId, port, true);
            }
            finally
            {
                sw.Stop();
                // The organization id is recorded so failed removals can be grouped by
                // organization.
                Dictionary<TelemetryProperty, string> telemetryPropertiesToAdd = new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.SRAV2_PROXY_ERROR_DESCRIPTION, errors },
                    { TelemetryProperty.REQUEST_SUCCEEDED, $"{requestSucceeded}" },
                    { TelemetryProperty.ORGANIZATION_ID, $"{organizationId}" },
                    { TelemetryProperty.ELAPSED_TIME, $"{sw.Elapsed}" },
                    { TelemetryProperty.IS_RETRY, $"{isRetry}" }
                };
                AddTelemetryProperties(telemetryProperties, telemetryPropertiesToAdd);
                Telemetry.Event(TelemetryCategory.SRAV2, "DeleteProxyTarget", telemetryProperties);
            }
        }

        /// <summary>
        /// Builds the value of a Basic authorization header. auth is expected in the form the
        /// caller chose, such as "user:password", and is encoded as UTF-8 then Base64, so "a:b"
        /// becomes "YTpi".
        /// </summary>
        private static AuthenticationHeaderValue EncodeAuthHeader(string auth)
        {
            string encodedAuth = Convert.ToBase64String(Encoding.UTF8.GetBytes(auth));
            return new AuthenticationHeaderValue("basic", encodedAuth);
        }

        /// <summary>
        /// Merges the per-attempt values into the properties already collected in the catch block.
        /// Null values are skipped. It mutates and returns the same TelemetryProperties instance.
        /// </summary>
        private TelemetryProperties AddTelemetryProperties(TelemetryProperties telemetryProperties, Dictionary<TelemetryProperty, string> propertiesToAdd)
        {
            foreach(KeyValuePair<TelemetryProperty, string> kvp in propertiesToAdd)
            {
                // In the shown callers every value comes from an initialized string or an
                // interpolated string, so this check does not drop any of them.
                if(kvp.Value != null)
                {
                    telemetryProperties.Add(kvp.Key, kvp.Value);
                }
            }

            return telemetryProperties;
        }
    }
}
