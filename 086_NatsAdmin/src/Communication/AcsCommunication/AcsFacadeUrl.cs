/*
 * Relative endpoint paths of the ACS API facades, to which callers append a query string.
 */
namespace NatsAdmin.Communication.AcsCommunication;

public static class AcsFacadeUrl
{
    public static string EventsSession => "Acs/Api/EventSubscriptionFacade/GetEventsSession";
    public static string Events => "Acs/Api/EventSubscriptionFacade/GetEvents";
    public static string ServerTelemetrySettings => "Acs/Api/TelemetryFacade/GetServerTelemetrySettings";
}
