/*
 * Defines the message types and aggregation intervals that key the aggregate map, and a read-only
 * holder that carries one report's aggregations into it.
 */
namespace Lannetor.Component.Telemetry.Aggregation;

/// <summary>
/// Each member's ToString name is the second part of the map key and the label of the event sent at
/// flush, so renaming a member changes both.
/// </summary>
public enum TelemetryMessageType
{
    PlayAnnouncementFromPagingView,
    StopAnnouncementFromPagingView,
    PlayAnnouncementFromMapView,
    
    OneWayPaging,
    TwoWayPaging,

    StreamingProfilesReceiveAudio,
    StreamingProfilesSendAudio,
    
    AcsAction,
    Onboarding,

    AudioSession,

    AcsAlarmLog,
    AcsEventLog,
    AcsAuditLog,

    NotificationWebSocket,

    DismissedMessages,

    // Further message types the component's callers aggregate.
    AlarmLogging,
    AuditLogging,
    CacheHit,
    DuplexAudioStart,
    Error,
    EventLogging,
    EventPluginParsedCount,
    MessageDismiss,
    NotificationWebSocketError,
    PagingStart,
    PlayAnnouncement,
    StopAnnouncement,
    StreamingProfileAudioReceived,
    StremingProfilesPagingStart,
    WebPageFeaturePluginParsedCount,
}

/// <summary>
/// Only Hourly, Daily and Weekly have timer loops; Now and OnDemand entries leave the map only when
/// a caller flushes or removes them.
/// </summary>
public enum TelemetryAggregationInterval
{
    Hourly,
    Daily,
    Weekly,
    Now,
    OnDemand,
}

public class TelemetryMessage : ITelemetryMessage
{
    #region private fields

    private TelemetryMessageType type;
    private TelemetryAggregationInterval aggregationInterval;
    private List<ITelemetryAggregation> telemetryAggregations;

    #endregion

    #region constructors

    public TelemetryMessage(
        TelemetryMessageType type,
        TelemetryAggregationInterval aggregationInterval,
        List<ITelemetryAggregation> telemetryAggregations)
    {
        this.type = type;
        this.aggregationInterval = aggregationInterval;
        this.telemetryAggregations = telemetryAggregations;
    }

    #endregion

    #region public members

    public TelemetryMessageType Type
    {
        get => type;
    }

    public TelemetryAggregationInterval AggregationInterval
    {
        get => aggregationInterval;
    }

    /// <summary>
    /// Returns the stored list itself, so once Add keeps it as a new entry, later merges change it.
    /// </summary>
    public List<ITelemetryAggregation> TelemetryAggregations
    {
        get => telemetryAggregations;
    }

    #endregion
}
