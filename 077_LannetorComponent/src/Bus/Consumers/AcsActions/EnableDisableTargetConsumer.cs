/*
 * Handles action-rule-engine requests to enable or disable one target. Consume validates the
 * message's state string and target, checks that the target is known to the target cache, switches
 * it through ITargetService and writes a localized event log. Each validation failure and each
 * caught exception logs the error, raises an ACS alarm chosen by SendAcsAlarmAsync from the raw
 * state string, and reports to telemetry.
 */
using System.Text.Json;
using Lannetor.Component.Bus.Messages.Actions;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsLogging.Events.Services;
using Lannetor.Component.Core.Language.Services;
using Lannetor.Component.Core.Shared.Utils;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Bus.Consumers.AcsActions
{
    public class EnableDisableTargetConsumer : IConsumer<EnableDisableTargetMessage>
    {
        private readonly ITargetService _targetService;
        private readonly IEventLoggingService _eventLoggingService;
        private readonly IAlarmLoggingService _alarmLoggingService;
        private readonly ITelemetryService _telemetryService;
        private readonly ILanguageService _languageService;
        private readonly ILogger<EnableDisableTargetConsumer> _logger;

        public EnableDisableTargetConsumer(
            ITargetService targetService,
            IEventLoggingService eventLoggingService,
            IAlarmLoggingService alarmLoggingService,
            ITelemetryService telemetryService,
            ILanguageService languageService,
            ILogger<EnableDisableTargetConsumer> logger)
        {
            _targetService = targetService;
            _eventLoggingService = eventLoggingService;
            _alarmLoggingService = alarmLoggingService;
            _telemetryService = telemetryService;
            _languageService = languageService;
            _logger = logger;
        }

        public async Task Consume(ConsumeContext<EnableDisableTargetMessage> context)
        {
            try
            {
                string target = context.Message.Target;
                // Boolean.TryParse accepts "true" and "false" in any letter case and with
                // surrounding whitespace, so "TRUE" succeeds here, while SendAcsAlarmAsync, which
                // matches exactly, would treat it as unknown. The state is checked before the
                // target, so a message that fails both checks reports only the parse error.
                if (!Boolean.TryParse(context.Message.State, out bool state))
                {
                    _logger.LogError("Could not parse state when enabling or disabling a target from the action rule engine. {message}", context.Message.ToString());
                    await SendAcsAlarmAsync(context.Message.State, context.CancellationToken);
                    _telemetryService.SendException(TelemetryCategory.Action_Rule_Engine_Communication, new ArgumentException($"Could not parse state when enabling or disabling a target from the action rule engine. {context.Message}"));
                    return;
                }
                // The literal "Empty" is compared ordinally, so "empty" or a blank string pass
                // this check and are left to the cache lookup below.
                if (target.Equals("Empty", StringComparison.Ordinal))
                {
                    _logger.LogError("Received empty target when enabling or disabling a target from the action rule engine. {message}", context.Message.ToString());
                    await SendAcsAlarmAsync(context.Message.State, context.CancellationToken);
                    _telemetryService.SendException(TelemetryCategory.Action_Rule_Engine_Communication, new ArgumentException($"Received empty target when enabling or disabling a target from the action rule engine. {context.Message}"));
                    return;
                }
                List<string>? targetNames;

                // The lookup runs before any state change, so an unknown target never reaches
                // EnableDisableTargetAsync. The thrown exception lands in the catch below, which
                // raises the alarm, and the returned names are reused for the event log.
                if (!_targetService.TryGetTargetNamesInServerCultureOrDefault(new List<string> { target }, out targetNames))
                {
                    throw new ConsumerMessageException($"Could not find target {target} in cache.");
                }

                await _targetService.EnableDisableTargetAsync(target, state, context.CancellationToken);
                // Both words are looked up for the server's language code and lower-cased. The one
                // matching the state, plus the target names joined with ", ", fill the "TargetXY"
                // entry, and a fixed English message is passed as the second argument. For a
                // target resolving to "Lobby" with state true, the arguments are the localized
                // "enabled" and "Lobby".
                string enabled = LocalizationUtils.GetStringInServerCultureOrDefault("Enabled", _languageService.GetLanguageCode()).ToLower();
                string disabled = LocalizationUtils.GetStringInServerCultureOrDefault("Disabled", _languageService.GetLanguageCode()).ToLower();
                await _eventLoggingService.SendEventLogAsync("TargetXY", $"Target state changed to {(state ? "enabled" : "disabled")}", new object[] { (state ? enabled : disabled), String.Join(", ", targetNames) }, context.CancellationToken);
            }
            catch (Exception e)
            {
                // Any exception from the lookup, the state change or the event log ends here and
                // is not rethrown, so Consume completes normally.
                _logger.LogError(e, "Failed to set target to desired state. {message}", context.Message.ToString());
                await SendAcsAlarmAsync(context.Message.State, context.CancellationToken);
                _telemetryService.SendException(TelemetryCategory.Action_Rule_Engine_Communication, e);
            }
        }

        /// <summary>
        /// Sends an Acs alarm on whether the target was able to be enabled or disabled.
        /// </summary>
        private async Task SendAcsAlarmAsync(string state, CancellationToken ct)
        {
            // Matching is exact and case-sensitive. "true" and "false" each send their specific
            // alarm and then reach the generic alarm after the switch, while any other string,
            // including null, sends only the generic alarm and returns.
            switch (state)
            {
                case "true":
                    await _alarmLoggingService.SendAlarmLogAsync("CouldNotEnableTargetFromActionRule", null, null, ct);
                    break;
                case "false":
                    await _alarmLoggingService.SendAlarmLogAsync("CouldNotDisableTargetFromActionRule", null, null, ct);
                    break;

                default:
                    await _alarmLoggingService.SendAlarmLogAsync("CouldNotEnableOrDisableTargetFromActionRule", null, null, ct);
                    return;
            }
            await _alarmLoggingService.SendAlarmLogAsync("CouldNotEnableOrDisableTargetFromActionRule", null, null, ct);
        }
    }
}
