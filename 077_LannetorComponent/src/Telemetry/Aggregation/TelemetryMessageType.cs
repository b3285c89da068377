/*
 * Kinds of telemetry message, used as ITelemetryMessage.Type to classify aggregated events.
 */
namespace Lannetor.Component.Telemetry.Aggregation;

public enum TelemetryMessageType
{
    PlayAnnouncementFromPagingView,
    StopAnnouncementFromPagingView,
    PlayAnnouncementFromMapView,
    OneWayPaging,
    TwoWayPaging,
    AcsAction,
    Connect
}
