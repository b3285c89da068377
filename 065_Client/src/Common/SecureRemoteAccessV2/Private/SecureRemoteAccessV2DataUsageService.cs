/*
 * Fetches an organization's secure remote access v2 data usage from a GraphQL endpoint and
 * broadcasts it. Start stores the organization id and security identifier, then launches a
 * background loop that fetches at once and every two hours after that, raising DataUsageUpdated
 * only for non-null results. GetDataUsageInformationForCurrentOrgAsync can also be called
 * directly. It returns null when the service is not started, when no access token is obtained, or
 * when the request or response fails, and it records a telemetry event for each of those outcomes.
 * Stop cancels the loop and clears the stored values, after which fetches return null.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.DependencyInjection;
using CA.Core.Security.Cryptography;
using CA.Core.Telemetering;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    [SingleInstance]
    public class SecureRemoteAccessV2DataUsageService : ISecureRemoteAccessV2DataUsageService
    {
        /// <summary>
        /// The delay is measured from the end of each fetch, so polls are two hours plus the fetch
        /// time apart.
        /// </summary>
        private static readonly TimeSpan DelayInterval = TimeSpan.FromHours(2);
        /// <summary>
        /// One client is created with the service and reused for every request.
        /// </summary>
        private readonly HttpClient secureRemoteAccessV2DataUsageServiceHttpClient;
        private readonly ITelvonexConnectService telvonexConnectService;
        private CancellationTokenSource cts;
        private bool isStarted;
        private OrganizationId organizationId;
        private EncryptedString myTelvonexSid;

        public SecureRemoteAccessV2DataUsageService(ITelvonexConnectService telvonexConnectService)
        {
            this.telvonexConnectService = telvonexConnectService;
            this.secureRemoteAccessV2DataUsageServiceHttpClient = new HttpClient();
        }

        public event EventHandler<DataUsageUpdatedEventArgs> DataUsageUpdated;

        /// <summary>
        /// Starting works only once until Stop is called. A call while already started, or with an
        /// empty organization id, or with an identifier holding null, returns without effect.
        /// Switching organizations therefore needs Stop and then Start.
        /// </summary>
        public void Start(OrganizationId organizationId, EncryptedString myTelvonexSid)
        {
            if (isStarted || organizationId.IsEmpty() || EncryptedStringHelper.HoldsNull(myTelvonexSid))
            {
                return;
            }

            this.organizationId = organizationId;
            this.myTelvonexSid = myTelvonexSid;

            // Any earlier token source is cancelled and disposed before a new one is made, so a
            // loop still holding the old token ends.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = new CancellationTokenSource();
            var cancellationToken = this.cts.Token;

            // Set before the loop is queued, so its first poll already sees the service started.
            this.isStarted = true;

            // The token is also given to Task.Run, so if it is cancelled before the task is
            // scheduled, the loop never runs. The returned task is discarded once CrashOnFaulted
            // is attached.
            _ = Task.Run(() => this.ContinuallyGetDataUsageInformationAsync(cancellationToken), cancellationToken).CrashOnFaulted();
        }

        /// <summary>
        /// Stop can be called when the service is not started; the null-conditional calls then do
        /// nothing. Clearing the values lets the guard in Start accept new ones and makes later
        /// fetches return null.
        /// </summary>
        public void Stop()
        {
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;
            this.organizationId = OrganizationId.Empty;
            this.myTelvonexSid = EncryptedString.Empty;
            this.isStarted = false;
        }

        /// <summary>
        /// Every path that returns records exactly one GetDataUsageForOrganization telemetry event,
        /// with a success flag and the elapsed time. An exception thrown before the try block, for
        /// example from getting the token or building the request, reaches the caller with no
        /// event.
        /// </summary>
        public async Task<SecureRemoteAccessV2DataUsage> GetDataUsageInformationForCurrentOrgAsync()
        {
            var telemetryProperties = new TelemetryProperties();
            var succeeded = false;
            var stopWatch = new Stopwatch();

            stopWatch.Start();

            // Only isStarted is checked here. Start sets it together with the organization id and
            // identifier, and Stop clears all three.
            if (!this.isStarted)
            {
                Log.Warn("Service not started, no OrganizationId or MyTelvonex security identifier provided. "
                    + "Cannot fetch data usage for SRAv2.");
                stopWatch.Stop();

                this.AddTelemetryProperties(telemetryProperties, new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.ExternalProperty, "Service not started, no OrganizationId or MyTelvonex security identifier provided. Cannot fetch data usage for SRAv2."},
                    { TelemetryProperty.Succeeded, succeeded.ToString() },
                    { TelemetryProperty.DurationInMs, stopWatch.Elapsed.ToString()}
                });

                Telemetry.Event(TelemetryCategory.SecureRemoteAccess, "GetDataUsageForOrganization", telemetryProperties);
                return null;
            }

            // The access token is requested on every call using the stored security identifier;
            // this class does not cache it.
            var accessToken = await this.telvonexConnectService.GetAccessTokenAsync(this.myTelvonexSid);
            if (accessToken == null)
            {
                Log.Warn("Failed to fetch Cognito access token");
                stopWatch.Stop();

                this.AddTelemetryProperties(telemetryProperties, new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.ExternalProperty, "Failed to fetch Cognito access token"},
                    { TelemetryProperty.Succeeded, succeeded.ToString() },
                    { TelemetryProperty.DurationInMs, stopWatch.Elapsed.ToString()}
                });

                Telemetry.Event(TelemetryCategory.SecureRemoteAccess, "GetDataUsageForOrganization", telemetryProperties);
                return null;
            }

            // An empty token string is handled like a missing token: it is logged and recorded,
            // and null is returned.
            var secureRemoteAccessV2TokenString = accessToken.TokenString;
            if (string.IsNullOrEmpty(secureRemoteAccessV2TokenString))
            {
                Log.Warn("Could not decrypt access token.");
                stopWatch.Stop();

                this.AddTelemetryProperties(telemetryProperties, new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.ExternalProperty, "Could not decrypt access token."},
                    { TelemetryProperty.Succeeded, succeeded.ToString() },
                    { TelemetryProperty.DurationInMs, stopWatch.Elapsed.ToString()}
                });

                Telemetry.Event(TelemetryCategory.SecureRemoteAccess, "GetDataUsageForOrganization", telemetryProperties);
                return null;
            }

            // The body is built from the stored organization id, and the bearer token and client
            // key are sent as headers.
            HttpRequestMessage httpRequestMessage = new HttpRequestMessage
            {
                RequestUri = new Uri(TelvonexConnectHelper.AcxGraphqlUrl),
                Method = HttpMethod.Post,
                Headers =
                {
                    { "Authorization", "Bearer " + secureRemoteAccessV2TokenString },
                    { "acx-client-key", TelvonexConnectHelper.ClientAcxKey },
                },
                Content = new StringContent(TelvonexConnectHelper.GetOrganizationDataUsageQueryBody(this.organizationId), Encoding.UTF8, "application/json"),
            };

            // Both start as empty strings rather than null, so the finally block always adds them
            // to telemetry; AddTelemetryProperties drops only null values.
            var correlationId = string.Empty;
            var errorMessage = string.Empty;
            try
            {
                using HttpResponseMessage httpResponse = await this.secureRemoteAccessV2DataUsageServiceHttpClient.SendAsync(httpRequestMessage);

                // The correlation ID is parsed before the status check, so failed responses still
                // report it.
                correlationId = ParseCorrelationId(httpResponse);
                var httpCorrelationId = FormatCorrelationId(correlationId);

                if (!httpResponse.IsSuccessStatusCode)
                {
                    Log.Warn($"Failed to fetch secure remote access v2 data usage, unsuccessful request: {(int)httpResponse.StatusCode} {httpResponse.ReasonPhrase}");
                    errorMessage = $"Failed to fetch secure remote access v2 data usage, unsuccessful request: {(int)httpResponse.StatusCode} {httpResponse.ReasonPhrase}";
                    return null;
                }

                var httpResponseString = await httpResponse.Content.ReadAsStringAsync();

                var graphResponse = JsonConvert.DeserializeObject<GraphQlResponse<SecureRemoteAccessV2DataUsageDto>>(
                        httpResponseString, new GraphQlConverter<SecureRemoteAccessV2DataUsageDto>());

                // GraphQL errors take precedence: any error gives null even if data is also
                // present. The whole error list is serialized into the telemetry message.
                if (graphResponse?.Errors != null && graphResponse.Errors.Any())
                {
                    foreach (var graphError in graphResponse.Errors)
                    {
                        Log.Warn($"Failed to fetch secure remote access v2 data usage, unsuccessful request{httpCorrelationId}: {graphError.Message}");
                    }

                    errorMessage = JsonConvert.SerializeObject(graphResponse?.Errors);
                    return null;
                }

                // This catches any body that deserializes to null as well as a response that has
                // no data.
                if (graphResponse?.Data == null)
                {
                    Log.Warn($"Failed to fetch secure remote access v2 data usage, request{httpCorrelationId} had null GraphQL data");
                    errorMessage = $"Failed to fetch secure remote access v2 data usage, request had null GraphQL data";
                    return null;
                }

                Log.Info($"Successfully fetched secure remote access v2 data usage{httpCorrelationId}");

                succeeded = true;
                // Data is a sequence, and only its first converted item is returned. An empty
                // sequence makes First throw, and the catch below turns that into null.
                return graphResponse.Data.Select(x => x.ToDomainModel()).First();
            }
            catch (Exception ex)
            {
                // Any exception from sending, reading or parsing is logged and recorded, and null
                // is returned instead of rethrowing it.
                Log.Warn($"Something went wrong when trying to fetch secure remote access v2 data usage: {ex}");

                telemetryProperties.Add(TelemetryProperty.Exception, ex.ToString());
                return null;
            }
            finally
            {
                // This runs after every return inside the try, including the failure returns, so
                // those paths record their event here rather than inline.
                stopWatch.Stop();

                this.AddTelemetryProperties(telemetryProperties, new Dictionary<TelemetryProperty, string>
                {
                    { TelemetryProperty.CorrelationId, correlationId },
                    { TelemetryProperty.ExternalProperty, errorMessage},
                    { TelemetryProperty.Succeeded, succeeded.ToString() },
                    { TelemetryProperty.DurationInMs, stopWatch.Elapsed.ToString()}
                });

                Telemetry.Event(TelemetryCategory.SecureRemoteAccess, "GetDataUsageForOrganization", telemetryProperties);
            }
        }

        /// <summary>
        /// The first fetch happens at once. Cancellation ends the loop either at the while check or
        /// when Task.Delay throws an OperationCanceledException out of this method.
        /// </summary>
        private async Task ContinuallyGetDataUsageInformationAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var secureRemoteAccessV2Usage = await this.GetDataUsageInformationForCurrentOrgAsync();

                if (secureRemoteAccessV2Usage != null)
                {
                    this.DataUsageUpdated?.Invoke(this, new DataUsageUpdatedEventArgs(secureRemoteAccessV2Usage));
                }

                await Task.Delay(DelayInterval, cancellationToken);
            }
        }

        /// <summary>
        /// Copies only the non-null values into the given collection and returns that same
        /// instance.
        /// </summary>
        private TelemetryProperties AddTelemetryProperties(TelemetryProperties telemetryProperties, Dictionary<TelemetryProperty, string> propertiesToAdd)
        {
            foreach (var propertyToAdd in propertiesToAdd)
            {
                if (propertyToAdd.Value != null)
                {
                    telemetryProperties.Add(propertyToAdd.Key, propertyToAdd.Value);
                }
            }

            return telemetryProperties;
        }

        private static string ParseCorrelationId(HttpResponseMessage response)
        {
            // The Telvonex-specific header wins when both are present; only the first value of a
            // repeated header is used.
            if (response.Headers.TryGetValues("X-Telvonex-Correlation-Id", out var telvonexCorrelationId) ||
                response.Headers.TryGetValues("X-Correlation-Id", out telvonexCorrelationId))
            {
                return telvonexCorrelationId.First();
            }

            return string.Empty;
        }

        /// <summary>
        /// The leading space lets the result follow a word directly in log text, giving for example
        /// "request (correlation ID: abc)". An empty ID gives " (correlation ID: )".
        /// </summary>
        private static string FormatCorrelationId(string correlationId)
        {
            return $" (correlation ID: {correlationId})";
        }
    }
}
