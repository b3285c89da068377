/*
 * Facade and endpoint name strings for the ACS API, grouped by area. Unlike AamApi, these values
 * carry no path or version prefix: each facade is a plain name, listed just above the endpoint
 * names grouped with it.
 */
namespace Lannetor.Component.Shared;

public static class AcsApi
{
    public const string WebPageFacade = "WebPageFacade";
    public const string WebPageFeatureFacade = "WebPageFeatureFacade";
    public const string GetWebPagesEndpoint = "GetWebPageList";
    public const string AddWebPageEndpoint = "AddWebPage";
    public const string UpdateWebPageEndpoint = "UpdateWebPage";
    public const string RemoveWebPageEndpoint = "RemoveWebPage";
    // WebPage Feature
    public const string SetWebPageFeatureEndpoint = "SetWebPageFeaturesAsync";
    public const string UpdateWebPageFeatureEndpoint = "UpdateWebPageFeature"; 

    // PluginAction
    public const string PluginActionFacade = "PluginActionFacade";
    public const string GetActionsEndpoint = "GetActions";
    public const string AddActionEndpoint = "AddAction";
    public const string UpdateActionEndpoint = "UpdateAction";
    public const string RemoveActionEndpoint = "RemoveAction";

    // EventSubscription
    public const string EventSubscriptionFacade = "EventSubscriptionFacade";
    public const string GetEventsSessionEndpoint = "GetEventsSession";
    public const string GetEventsEndpoint = "GetEvents";
    
    // UserPermissions
    public const string UserPermissionsFacade = "PluginPermissionFacade";
    /// <summary>
    /// Its facade constant is named UserPermissionsFacade, but that constant's value is
    /// PluginPermissionFacade, so the name and the string differ.
    /// </summary>
    public const string SetPermissionsEndpoint = "SetPermissions";

    // AlarmLog
    public const string AlarmLogFacade = "AlarmLogFacade";
    /// <summary>
    /// In this group and in the event log, telemetry, language and system groups, the endpoint
    /// constants drop the Endpoint suffix. Each of these constant names matches its own string
    /// value.
    /// </summary>
    public const string AddSystemAlarmEntry = "AddSystemAlarmEntry";

    // EventLog
    public const string EventLogFacade = "EventLogFacade";
    public const string AddEventLogEntry = "AddEventLogEntry";

    // AuditLog
    public const string AuditLogFacade = "AuditLogFacade";
    public const string AddAuditEntryEndpoint = "AddAuditEntry";

    // Telemetry
    public const string TelemetryFacade = "TelemetryFacade";
    public const string GetServerTelemetrySettings = "GetServerTelemetrySettings";

    // Language
    public const string LanguageFacade = "LanguageFacade";
    public const string GetServerLanguage = "GetServerLanguage";

    // System
    public const string SystemFacade = "SystemFacade";
    public const string GetServerId = "GetServerId";
}
