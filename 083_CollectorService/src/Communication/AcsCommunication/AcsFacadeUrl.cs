/*
 * Relative facade paths with no leading slash. BuildRequestAddress prepends the scheme, host and
 * port, and callers append any query string after them.
 */
namespace CollectorService.Communication.AcsCommunication;

public static class AcsFacadeUrl
{
    public static string EventsSession => "Acs/Api/EventSubscriptionFacade/GetEventsSession";

    public static string Events => "Acs/Api/EventSubscriptionFacade/GetEvents";

    public static string ServerTelemetrySettings => "Acs/Api/TelemetryFacade/GetServerTelemetrySettings";

    public static string ApiVersion => "Acs/Api/VersionFacade/GetApiVersion";

    public static string System => "Acs/Api/SystemFacade/GetSystem";
}
