namespace Lannetor.Component.Telemetry;

/// <summary>
/// Categories sent to telemetry as text through ToString, so renaming a member changes the reported
/// category name.
/// </summary>
public enum TelemetryCategory
{
    /// <summary>
    /// Usage of ACS UI
    /// </summary>
    UI,

    /// <summary>
    /// Internal, stateless API calls between services
    /// </summary>
    InternalAPI,

    /// <summary>
    /// Database queries
    /// </summary>
    Database,

    /// <summary>
    /// Usage of services in ACS
    /// </summary>
    AcsService,

    /// <summary>
    /// Usage of services in AAM
    /// </summary>
    AamService,

    /// <summary>
    /// DP+ Events triggered internally in AMS
    /// </summary>
    AcsEvents,

    /// <summary>
    /// DP+ Events triggered by other services in AAM.
    /// </summary>
    AamEvents,

    /// <summary>
    /// DP+ Triggers triggered by the ACS User.
    /// </summary>
    AcsTriggers,

    /// <summary>
    /// A metric logged by the ACS user.
    /// </summary>
    Metric,

    /// <summary>
    /// A message sent from the frontend relavant for telemetry (e.g. a page visit).
    /// </summary>
    FrontEnd,

    /// <summary>
    /// Usage of resources such as CPU and RAM.
    /// </summary>
    ResourceMetrics,

    // Further categories the component's callers report under.
    AAM,
    AcsSpDevice,
    AcsTrigger,
    Action,
    Alarm,
    Audio,
    Backend,
    Bus,
    Cache,
    Components,
    Config,
    Configuration,
    Core,
    Debug,
    Default,
    EntityFramework,
    Error,
    EventListener,
    Exception,
    External,
    General,
    GeneralComponentError,
    Hosting,
    Info,
    NotificationWebSocket,
    NotificationWebSocketMessageHandling,
    Ops,
    Prod,
    Real,
    ResourceUsage,
    ServiceApi,
    Services,
    System,
    TelvonexAudioManagerProServer,
    TriggerActions,
    Triggering,
    User,
    Web,
    WebGui,
    Action_Rule_Engine_Communication,
    Real_Time_Application_Communication,
}
