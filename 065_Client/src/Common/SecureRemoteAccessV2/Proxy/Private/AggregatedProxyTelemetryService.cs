/*
 * Counts proxy error messages after normalizing them, so messages that differ only in variable
 * parts fall under one key. AggregateTelemetryMessage runs each message through
 * ProcessErrorMessage, which applies every regex replacement in turn and then a special case for
 * one known error text. It then bumps the count for the normalized text. GetAggregatedTelemetry
 * hands out the live dictionary and ResetAggregatedTelemetry empties it. As a single instance, the
 * service keeps one tally for all callers between resets.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.SecureRemoteAccessV2.Proxy.Private
{
    [SingleInstance]
    internal class AggregatedProxyTelemetryService : IAggregatedProxyTelemetryService
    {
        /// <summary>
        /// Pattern to replacement. GUID-shaped tokens, dates and clock times are removed, durations
        /// ending in s become $seconds, dotted four-part numbers with optional ports become
        /// $ipaddress, slashes and underscores are dropped, and leading digits are stripped.
        /// Example: "42 retry_failed took 2.5s" becomes " retryfailed took $seconds", then is
        /// trimmed to "retryfailed took $seconds".
        /// </summary>
        private readonly Dictionary<string, string> telemetryPatterns = new Dictionary<string, string>
                                                        {
                                                            { @"(?:[0-9a-zA-Z]){8}-(?:[0-9a-zA-Z]){4}-(?:[0-9a-zA-Z]){4}-(?:[0-9a-zA-Z]){4}-(?:[0-9a-zA-Z]){12}:?", "" },
                                                            { @"(?:[0-9])*\.?(?:[0-9])+s", "$seconds"},
                                                            { @"(?:[0-9]){4}/(?:[0-9]){2}/(?:[0-9]){2}", "" },
                                                            { @"(?:[0-9]){2}:(?:[0-9]){2}:(?:[0-9]){2}", "" },
                                                            { @"(?:[0-9])+\.(?:[0-9])+\.(?:[0-9])+\.(?:[0-9])+:?(?:[0-9])*:?", "$ipaddress" },
                                                            { @"[/_]", "" },
                                                            { @"^\s*[0-9]*", "" }
                                                        };
        /// <summary>
        /// Normalized message to occurrence count. This is the same instance that
        /// GetAggregatedTelemetry returns.
        /// </summary>
        private Dictionary<string, int> aggregatedErrorOutputTelemetry = new Dictionary<string, int>();

        public void ResetAggregatedTelemetry()
        {
            aggregatedErrorOutputTelemetry.Clear();
        }

        /// <summary>
        /// Returns the live dictionary, not a snapshot. A later Reset or Aggregate call changes
        /// what the caller holds.
        /// </summary>
        public Dictionary<string, int> GetAggregatedTelemetry()
        {
            return aggregatedErrorOutputTelemetry;
        }

        public void AggregateTelemetryMessage(string message)
        {
            // Null or empty input is ignored and not counted.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            message = ProcessErrorMessage(message);

            // The first occurrence of a normalized text is stored as 1, and each repeat adds 1.
            if (aggregatedErrorOutputTelemetry.TryGetValue(message, out int value))
            {
                value++;
                aggregatedErrorOutputTelemetry[message] = value;
            }
            else
            {
                aggregatedErrorOutputTelemetry.Add(message, 1);
            }
        }

        /// <summary>
        /// Replacements are chained, so each pattern sees the output of the previous one. The final
        /// Trim removes the whitespace left behind where tokens were deleted.
        /// </summary>
        private string ProcessErrorMessage(string errorMessage)
        {
            foreach (KeyValuePair<string, string> telemetryPattern in telemetryPatterns)
            {
                errorMessage = Regex.Replace(errorMessage, telemetryPattern.Key, telemetryPattern.Value);
            }

            if (errorMessage.Contains("turnc ERROR: Fail to refresh permissions"))
            {
                var errorMessageParts = errorMessage.Split(' ');
                // When the message is the permissions refresh error and its last space-separated
                // token is exactly 16 characters, those trailing 16 characters are replaced with
                // $generatedId. This keeps per-call ids from splitting the count.
                if(errorMessageParts.Length != 0 && errorMessageParts.Last().Length == 16)
                {
                    errorMessage = Regex.Replace(errorMessage, ".{16}$", "$generatedId");
                }
            }

            return errorMessage.Trim();
        }
    }
}
