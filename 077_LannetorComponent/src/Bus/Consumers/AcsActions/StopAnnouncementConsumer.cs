using Lannetor.Component.Bus.Messages.Actions;
using Lannetor.Component.Core.AcsLogging.Events.Services;
using Lannetor.Component.Core.AudioSessions;
using Lannetor.Component.Core.AudioSessions.Services;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Telemetry;
using MassTransit;
using System.Linq;

namespace Lannetor.Component.Bus.Consumers.AcsActions
{
    /// <summary>
    /// Stops all AudioSessions with VirtualSpeaker containing CustomActionId
    /// </summary>
    public class StopAnnouncementConsumer : IConsumer<StopAnnouncementMessage>
    {
        private readonly IAudioSessionsService _audioSessionsService;
        private readonly ITargetService _targetService;
        private readonly IEventLoggingService _eventLoggingService;
        private readonly ITelemetryService _telemetryService;
        private readonly ILogger<StopAnnouncementConsumer> _logger;

        /// <summary>
        /// Instantiates a new <see cref="StopAnnouncementConsumer"/> class
        /// </summary>
        /// <param name="audioSessionsService">Defines the <see cref="IAudioSessionsService"/></param>
        /// <param name="targetService">Defines the <see cref="ITargetService"/></param>
        /// <param name="eventLoggingService">Defines the <see cref="IEventLoggingService"/></param>
        /// <param name="telemetryService">Defines the <see cref="ITelemetryService"/></param>
        /// <param name="logger">Defines the <see cref="ILogger{StopAnnouncementConsumer}"/></param>
        public StopAnnouncementConsumer(IAudioSessionsService audioSessionsService, ITargetService targetService, IEventLoggingService eventLoggingService, ITelemetryService telemetryService, ILogger<StopAnnouncementConsumer> logger)
        {
            _audioSessionsService = audioSessionsService;
            _targetService = targetService;
            _eventLoggingService = eventLoggingService;
            _telemetryService = telemetryService;
            _logger = logger;
        }

        /// <summary>
        /// Defines the method to be called when the consumer consumes the message.
        /// </summary>
        /// <param name="context">Defines the <see cref="ConsumeContext{StopAnnouncementMessage}"/></param>
        /// <returns>The <see cref="Task"/></returns>
        public async Task Consume(ConsumeContext<StopAnnouncementMessage> context)
        {
            // Failures are only logged and sent to telemetry. Unlike the play and volume
            // consumers, no alarm is raised, and the message is not redelivered.
            try
            {
                var audioSessionIds = await _audioSessionsService.GetAudioSessionsByCustomActionIdAsync(context.Message.CustomActionId);
                // No session carries this CustomActionId. This is logged at Debug only, with no
                // event log entry and no error.
                if (audioSessionIds.IsEmpty())
                {
                    _logger.LogDebug("User requested to stop announcement with CustomActionId {customActionId}, but no matching audio sessions were found.", context.Message.CustomActionId);
                    return;
                }
                // Targets are looked up before any session is deleted.
                var logTask = LogAnnouncementsStoppedAsync(audioSessionIds, context.CancellationToken);
                // Sessions are deleted one at a time. A throw stops the loop and leaves later
                // sessions undeleted.
                foreach (var audioSessionId in audioSessionIds)
                {
                    _logger.LogInformation("Removing audio session with id {audioSessionId}", audioSessionId);
                    await _audioSessionsService.DeleteSessionAsync(audioSessionId, context.CancellationToken, true);
                }
                await logTask;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to stop announcement with CustomActionId {customActionId}", context.Message.CustomActionId);
                _telemetryService.SendException(TelemetryCategory.Bus, ex);
            }
        }
        
        /// <summary>
        /// Builds one event log entry that names the targets of all stopped sessions, joined with
        /// ", ".
        /// </summary>
        private async Task LogAnnouncementsStoppedAsync(List<string> audioSessionIds, CancellationToken ct)
        {
            // Ids for which GetAudioSession returns null are skipped, and the targets of the rest
            // are flattened. Duplicate targets are kept.
            var targets = audioSessionIds.Select(_audioSessionsService.GetAudioSession)
                                .Where(session => session != null)
                                .SelectMany(session => session!.Targets)
                                .ToList();
            
            // The event log is written only when the name lookup succeeds. A failed lookup leaves
            // no record of the stop.
            if (_targetService.TryGetTargetNamesInServerCultureOrDefault(targets, out var targetNames))
            {
                await _eventLoggingService.SendEventLogAsync(
                        "StoppingAnnouncementsOnX",
                        "Stopping announcements on targets",
                        [ string.Join(", ", targetNames) ],
                        ct
                    );
            }
        }
    }
}
