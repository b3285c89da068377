/*
 * Plays one announcement on one target in response to an ACS action. Consume first validates the
 * message: Repeat must parse as an integer and Target must not be the "Empty" sentinel. It then
 * starts playback through the audio session service and tags the resulting session with the
 * action's CustomActionId in both the DTO cache and the session repository. Finally it records the
 * request as an event log when no user token is present, or as an audit log tied to the token
 * otherwise. Validation failures and exceptions both raise an alarm whose key depends on the
 * message origin.
 */
using Lannetor.Component.Bus.Messages.Actions;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsLogging.AuditLogging.Services;
using Lannetor.Component.Core.AcsLogging.Events.Services;
using Lannetor.Component.Core.AudioFiles.Services;
using Lannetor.Component.Core.AudioSessions.Dto.AudioSessions;
using Lannetor.Component.Core.AudioSessions.Services;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Data.AudioSessions.Entities;
using Lannetor.Component.Core.Data.AudioSessions.Repository;
using Lannetor.Component.Core.Target.Services;
using Lannetor.Component.Shared.Enum;
using Lannetor.Component.Telemetry;
using MassTransit;

namespace Lannetor.Component.Bus.Consumers.AcsActions
{
    /// <summary>
    /// Plays announcement on specified target(s).
    /// Receives <see cref="PlayAnnouncementMessage"/>.
    /// </summary>
    public class PlayAnnouncementConsumer : IConsumer<PlayAnnouncementMessage>
    {
        /// <summary>
        /// Injected services. The cache and the repository are both written for each played
        /// session, and StopAnnouncementConsumer later finds sessions by CustomActionId.
        /// </summary>
        private readonly IAudioSessionsService _audioSessionsService;
        private readonly IAudioFilesService _audioFilesService;
        private readonly ITargetService _targetService;
        private readonly IAudioSessionRepository _audioSessionRepository;
        private readonly IDtoCache<AudioSessionDto> _audioSessionCache;
        private readonly IAuditLoggingService _auditLoggingService;
        private readonly IEventLoggingService _eventLoggingService;
        private readonly IAlarmLoggingService _alarmLoggingService;
        private readonly ITelemetryService _telemetryService;
        private readonly ILogger<PlayAnnouncementConsumer> _logger;

        /// <summary>
        /// Instantiates a new instance of the <see cref="PlayAnnouncementConsumer"/> class.
        /// </summary>
        /// <param name="audioSessionsService">Defines the <see cref="AudioSessionsService"/></param>
        /// <param name="audioFilesService">Defines the <see cref="AudioFilesService"/></param>
        /// <param name="targetService">Defines the <see cref="TargetService"/></param>
        /// <param name="audioSessionRepository">Defines the <see cref="AudioSessionRepository"/></param>
        /// <param name="audioSessionCache">Defines the <see cref="AudioSessionCache"/></param>
        /// <param name="auditLoggingService">Defines the <see cref="AuditLoggingService"/></param>
        /// <param name="eventLoggingService">Defines the <see cref="EventLoggingService"/></param>
        /// <param name="alarmLoggingService">Defines the <see cref="AlarmLoggingService"/></param>
        /// <param name="telemetryService">Defines the <see cref="ITelemetryService"/></param>
        /// <param name="logger">Defines the <see cref="ILogger{PlayAnnouncementConsumer}"/></param>
        public PlayAnnouncementConsumer(
            IAudioSessionsService audioSessionsService,
            IAudioFilesService audioFilesService,
            ITargetService targetService,
            IAudioSessionRepository audioSessionRepository,
            IDtoCache<AudioSessionDto> audioSessionCache,
            IAuditLoggingService auditLoggingService,
            IEventLoggingService eventLoggingService,
            IAlarmLoggingService alarmLoggingService,
            ITelemetryService telemetryService,
            ILogger<PlayAnnouncementConsumer> logger)
        {
            _audioSessionsService = audioSessionsService;
            _audioFilesService = audioFilesService;
            _targetService = targetService;
            _audioSessionRepository = audioSessionRepository;
            _audioSessionCache = audioSessionCache;
            _auditLoggingService = auditLoggingService;
            _eventLoggingService = eventLoggingService;
            _alarmLoggingService = alarmLoggingService;
            _telemetryService = telemetryService;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task Consume(ConsumeContext<PlayAnnouncementMessage> context)
        {
            try
            {
                // Failsafe if Repeat was not sent by ACS.
                if(!int.TryParse(context.Message.Repeat, out int repeat))
                {
                    // TryParse fails on null, empty or non-numeric text, and on values outside int
                    // range. In that case playback is skipped, telemetry gets an ArgumentException
                    // and the origin-based alarm is sent.
                    _logger.LogError("Could not parse repeat: received {repeat}", context.Message.Repeat);
                    _telemetryService.SendException(TelemetryCategory.Bus, new ArgumentException("Could not parse 'repeat' from string to int, from incoming PlayAnnouncement ACS event. Message: " + context.Message));
                    await SendAcsAlarmAsync(context.Message.Origin, context.CancellationToken);
                    return;
                }
                // Failsafe if the target field is empty.
                if(context.Message.Target.Equals("Empty", StringComparison.Ordinal))
                {
                    // The comparison is ordinal, so only the exact text "Empty" counts; "empty" or
                    // an empty string goes on to playback. A null Target throws here and ends in
                    // the catch.
                    _logger.LogInformation("Received empty target");
                    await SendAcsAlarmAsync(context.Message.Origin, context.CancellationToken);
                    _telemetryService.SendException(TelemetryCategory.Bus, new ArgumentException("Received ACS event without a target. Message: " + context.Message));
                    return;
                }
                _logger.LogInformation("Playing announcement {Announcement} on {Target} from {Origin}", context.Message.Announcement, context.Message.Target, context.Message.Origin);
                // Single-item arrays mean one announcement and one target. The parsed repeat count
                // and the message priority go to the service unchanged.
                var audioSessionDto = await _audioSessionsService.PlayAudioFilesAsync(
                    [ context.Message.Announcement ],
                    [ context.Message.Target ],
                    context.Message.Priority,
                    repeat,
                    context.CancellationToken
                );
                // CustomActionId is set on the returned DTO before it is cached, so the cached
                // copy carries it.
                audioSessionDto.CustomActionId = context.Message.CustomActionId;
                _audioSessionCache.Add(audioSessionDto);
                // The repository row stores only the session id and the CustomActionId. If this
                // write throws, playback has already started and the catch still raises the
                // failure alarm.
                await _audioSessionRepository.AddAsync(new AudioSession { Id = audioSessionDto.Id, CustomActionId = context.Message.CustomActionId });
                
                // Log an event
                var announcementName = _audioFilesService.GetAnnouncements([ context.Message.Announcement ]).First().Name;
                
                // Will allow empty strings for user friendly logging.
                _targetService.TryGetTargetNamesInServerCultureOrDefault([ context.Message.Target ], out var targetNames);
                
                // A null UserToken marks an action rule engine request, which goes to the event
                // log. A token marks a map view request, which goes to the audit log with that
                // token.
                if(context.Message.UserToken is null)
                {
                    // The announcement name above comes from First on the lookup result. An
                    // unknown announcement id throws there, after playback has started, and ends
                    // in the catch.
                    await _eventLoggingService.SendEventLogAsync(
                        "PlayingAnnouncementXOnY",
                        "Playing announcement on target(s) from action rule engine",
                        [ announcementName, string.Join(", ", targetNames) ],
                        context.CancellationToken
                    );
                }
                else
                {
                    // The user token is the first argument, attributing the entry to that user.
                    // The audit entry and the event entry share the key PlayingAnnouncementXOnY.
                    await _auditLoggingService.SendAuditLogAsync(
                        context.Message.UserToken,
                        "PlayingAnnouncementXOnY",
                        "Playing announcement on target(s) from ACS map view",
                        [ announcementName, string.Join(", ", targetNames) ],
                        context.CancellationToken
                    );
                }
            }
            catch(Exception ex)
            {
                // The alarm is sent before telemetry and logging. If it throws, those two are
                // skipped and the exception leaves Consume.
                await SendAcsAlarmAsync(context.Message.Origin, context.CancellationToken);
                _telemetryService.SendException(TelemetryCategory.Bus, ex);
                _logger.LogError(ex, "Could not play announcement on target. Message: {message}", context.Message.ToString());
            }
        }
        
        /// <summary>
        /// Maps the origin to an alarm key. MapView and RuleEngine have their own keys, and any
        /// other AcsOrigin value gets the generic key.
        /// </summary>
        private async Task SendAcsAlarmAsync(AcsOrigin origin, CancellationToken ct)
        {
            switch(origin)
            {
                case AcsOrigin.MapView:
                    await _alarmLoggingService.SendAlarmLogAsync("CouldNotPlayAudioFileFromMap", ct: ct);
                    break;
                case AcsOrigin.RuleEngine:
                    await _alarmLoggingService.SendAlarmLogAsync("CouldNotPlayAudioFileFromActionRule", ct: ct);
                    break;
                default:
                    await _alarmLoggingService.SendAlarmLogAsync("CouldNotPlayAudioFile", ct: ct);
                    break;
            }
        }
    }
}
