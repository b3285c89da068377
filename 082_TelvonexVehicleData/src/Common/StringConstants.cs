/*
 * Holds the component's constant strings and values: role and permission names, registry key
 * paths, file and database locations, local HTTPS endpoints on one port, relative facade URLs,
 * event and error keys, list modes, search option ids and embedded icons. Most members are
 * expression-bodied properties, so each read recomputes the value, and the paths follow whatever
 * FileSystemHelper returns at that moment. Members written with = are static fields set once by
 * the type initializer. Many values are built from others, so changing ComponentDataPath,
 * ComponentDbName, LocalPort or ComponentId changes every value built from them.
 */
using System;
using System.IO;

namespace Telvonex.Vehicle.Data.Common;

internal static class StringConstants
{
    public const string AdminRole = "Admin";
    public const string OperatorRole = "Operator";
    public const string ViewerRole = "Viewer";
    /// <summary>
    /// Verbatim string, so each backslash is a literal registry path separator; both registry
    /// addresses below are built on this prefix.
    /// </summary>
    public const string RegistryBaseAddress = @"Software\Telvonex Communications\TELVONEX Camera Station Server";
    /// <summary>
    /// Evaluated on every read: uses the path from TryGetComponentDataPathFromFile when that call
    /// returns true, otherwise GetFallBackPath(). Every database and image path below is built from
    /// this value.
    /// </summary>
    public static string ComponentDataPath => FileSystemHelper.TryGetComponentDataPathFromFile(out var path) ? path : FileSystemHelper.GetFallBackPath();
    /// <summary>
    /// Same file path that DatabaseConnectionString embeds; with a component path of C:\X on
    /// Windows this gives C:\X\Data\VehicleData.db.
    /// </summary>
    public static string DatabaseDataFilePath => Path.Combine(DatabaseDataPath, ComponentDbName);
    public static string DatabaseDataPath => Path.Combine(ComponentDataPath, "Data");

    public static string LicensePlateImagesPath => Path.Combine(DatabaseDataPath, "LicensePlateImages");

    /// <summary>
    /// Builds the path itself rather than reusing DatabaseDataFilePath, so both must change
    /// together; with C:\X as the component path the result is "Data
    /// Source=C:\X\Data\VehicleData.db".
    /// </summary>
    public static string DatabaseConnectionString => $"Data Source={Path.Combine(DatabaseDataPath, ComponentDbName)}";
    
    /// <summary>
    /// Resolved against the process working directory at the moment of the read, so the result
    /// depends on where the process was started.
    /// </summary>
    public static string TestDatabaseConnectionString => $"Data Source={Path.Combine(Directory.GetCurrentDirectory(), ComponentDbName)}";
    public static string ComponentDbName => "VehicleData.db";

    public static int CacheHoursAutoExpire => 10;
    /// <summary>
    /// nameof makes the value equal the member name, so renaming the property also changes the
    /// event string; the same holds for the other nameof members.
    /// </summary>
    public static string DeviceChangedEvent => nameof(DeviceChangedEvent);
    public static string CorsPolicy => "CorsDefaultPolicy";

    public static string GroupConfigurationPageName => "groupConfigurationPage";
    public static string ListManagementPageName => "listManagementPage";
    public static string LicensePlateEvent => nameof(LicensePlateEvent);

    public static string SpeedMonitorEvent => nameof(SpeedMonitorEvent);
    public static string LicensePlateAcapName => "fflprapp";
    public static string SpeedMonitoringAcapName => "speedmonitor";
    /// <summary>
    /// Guid.Parse runs on each read; every call returns an equal Guid, though not a cached one.
    /// </summary>
    public static Guid GroupConfigurationPageKey => Guid.Parse("4CF1B445-3DD3-41C8-A188-7C4E4659321C");
    public static Guid ListManagementPageKey => Guid.Parse("22D0CF8E-1C2B-4553-92A7-1CBE729AEFF3");
    public static string ConfigurationPageType => "ConfigurationItem";
    public static string TabPageType => "Tab";
    
    public static string ProductionStatus => "Release";
    
    public static string ConfigurationHelpTopicId => "licenseplateverifierconfiguration";
    public static string ListManagementHelpTopicId => "licenseplateverifiermanagement";

    public static string[] CorsAllowedOriginDnsAddresses => [$"https://localhost:{LocalPort}", $"https://127.0.0.1:{LocalPort}"];
    /// <summary>
    /// Ends with a slash, unlike LocalWebIp, which is otherwise the same address.
    /// </summary>
    public static string LocalApiIp => $"https://127.0.0.1:{LocalPort}/";
    
    /// <summary>
    /// Reads the environment variable on each access; the comparison is exact and case-sensitive,
    /// and an unset variable gives null and thus false.
    /// </summary>
    public static bool IsDev => Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") == "Development";
    public static string ConfigurationPermission => "ManageCameras";
    public static string BasePermission => "BasePermission";
    public static string LocalWebIp => $"https://127.0.0.1:{LocalPort}";
    /// <summary>
    /// Shared by the CORS origins, LocalApiIp, LocalWebIp and LicensePlateImageBaseUrl.
    /// </summary>
    public static int LocalPort => 62480;
    public static string Localhost => "https://localhost";

    public static string LicensePlateImageBaseUrl => $"{Localhost}:{LocalPort}/api/LicensePlateImage";

    public static string AcsDeviceIdHeader => "Acs-Device-Id";

    /// <summary>
    /// Subkey under the base registry key, e.g. the base followed by \Plugins\telvonex_vehicledata.
    /// </summary>
    public static string RegistryComponentAddress => $@"{RegistryBaseAddress}\Plugins\{ComponentId}";
    /// <summary>
    /// Appends \Protected to the base registry address.
    /// </summary>
    public static string RegistryProtectedAddress => $@"{RegistryBaseAddress}\Protected";
    
    /// <summary>
    /// Read by RegistryComponentAddress on every access, so that property yields the base address
    /// followed by \Plugins\telvonex_vehicledata.
    /// </summary>
    public static string ComponentId = "telvonex_vehicledata";
    public static string LicensePlateComponentId = "licenseplateplugin";
    public static string LicensePlateExternalDataType = "LicensePlate";
    public static string SpeedMonitorExternalDataType = "SpeedMonitor";
    /// <summary>
    /// Static field, like the other members below written with =, so its value is set once by the
    /// type initializer and not recomputed.
    /// </summary>
    public static string CalmeLixpanyName = "Telvonex Communications";
    public static string ApplicationName = "TELVONEX Vehicle Data";

    public static string VehicleDataServiceName = "PribeVoVehicleDataService";
    public static string AcsServiceName = "TELVONEX Camera Station";

    public static string EventsSessionUrl => "EventSubscriptionFacade/GetEventsSession";
    public static string EventsUrl => "EventSubscriptionFacade/GetEvents";
    public static string AddExternalDataUrl = "ExternalDataFacade/AddExternalData";
    public static string AddExternalDataSourceUrl = "ExternalDataSourceFacade/AddExternalDataSource";
    public static string RemoveExternalDataSourceUrl = "ExternalDataSourceFacade/RemoveExternalDataSource";
    public static string GetExternalDataSourceListUrl = "ExternalDataSourceFacade/GetExternalDataSourceList";
    public static string AddExternalDataSearchOptionUrl = "ExternalDataSearchOptionFacade/SetSearchOptions";
    /// <summary>
    /// These list endpoints are relative paths with no leading slash, all under local/fflprapp.
    /// </summary>
    public static string LicensePlateBlockListUrl => "local/fflprapp/block_list.cgi";
    public static string LicensePlateAllowListUrl => "local/fflprapp/allow_list.cgi";
    public static string LicensePlateCustomListUrl => "local/fflprapp/custom_list.cgi";
    public static string LicensePlateUploadListUrl => "local/fflprapp/upload.cgi";
    public static string LicensePlateListManagementUrl => "local/fflprapp/list_mgmt.cgi";
    public static string PublishDeviceEventsUrl = "DeviceEventFacade/StartPublishDeviceEventsAsync";
    public static string GetAcsApiVersionUrl = "VersionFacade/GetApiVersion";
    public static string GetCameraListFacadePath => "CameraListFacade/GetCameraList";
    public static string AddWebPageFacadeUrl => "WebPageFacade/AddWebPage";
    public static string GetWebPageListFacadeUrl => "WebPageFacade/GetWebPageList";
    public static string RemoveWebPageFacadeUrl => "WebPageFacade/RemoveWebPage";
    public static string GetViewFacadeUrl => "ViewFacade/GetViews";
    public static string GetUserPermissionsUrl => "PermissionFacade/GetUserPermissions";
    public static string UninstallPluginUrl = "PluginFacade/UninstallPlugin";
    public static string GetPluginsUrl = "PluginFacade/GetPlugins";
    public static string TelemetryCategory = "VehicleData";
    public static string GetServerTelemetrySettings = "TelemetryFacade/GetServerTelemetrySettings";
    public static string GetSystemInformation = "SystemFacade/GetSystem";
    public static string TelemetrySettingsChangedEvent => nameof(TelemetrySettingsChangedEvent);
    public static string InstalledAcapsUrl => "telvonex-cgi/applications/list.cgi";
    public static string ComponentDataPathFile => "ComponentDataPath.txt";
    public static string TelemetryUserId = "Telemetry.UserId";
    public static string TelemetryErrorCategory = "VehicleDataErrors";
    public static string CriticalExceptionTag = "Critical exception. ";
    public static string UpdateLicensePlateExceptionErrorKey => nameof(UpdateLicensePlateExceptionErrorKey);
    public static string UpdateListNamesLicensePlateExceptionErrorKey => nameof(UpdateListNamesLicensePlateExceptionErrorKey);
    public static string LicensePlateGenericExceptionErrorKey => nameof(LicensePlateGenericExceptionErrorKey);
    public static string LicensePlateGenericExceptionErrorMessage => "Updating license plates failed to complete its operation.";

    public static string UpdateDatabaseExceptionErrorKey => nameof(UpdateDatabaseExceptionErrorKey);
    public static string UpdateDatabaseExceptionErrorMessage => "Database operation failed.";

    public static string GenericExceptionErrorKey => nameof(GenericExceptionErrorKey);
    /// <summary>
    /// Composite format string with one placeholder, meant for string.Format with the operation
    /// name as the only argument.
    /// </summary>
    public static string GenericErrorMessage => "Failed to execute operation {0}";
    /// <summary>
    /// Fallback message text for an API error response.
    /// </summary>
    public static string DefaultUnknownApiErrorMessage => "500 Internal Server Error server error response code indicates that the server encountered an unexpected condition that prevented it from fulfilling the request.";
    public static string DefaultAllowListName => "Allow list";
    public static string DefaultCustomListName => "Custom list";
    public static string DefaultBlockListName => "Block list";
    /// <summary>
    /// Seven fractional-second digits, the full precision of a DateTime tick.
    /// </summary>
    public static string AcsLogDateFormat => "yyyy-MM-dd HH:mm:ss.fffffff";
    public static string AddEventLogEntryUrl => "EventLogFacade/AddEventLogEntry";
    public static string AddAuditLogEntryUrl => "AuditLogFacade/AddAuditEntry";
    public static string AllowListMode => "allow";
    public static string BlockListMode => "block";
    /// <summary>
    /// The custom list maps to the mode string "none", not "custom", unlike the allow and block
    /// modes.
    /// </summary>
    public static string CustomListMode => "none";
    public static string LicensePlateStatusRunning => "Running";
    public static string GenerateConfigurationSheetContent => "generateConfigurationSheetContent";
    public static string UninstallComponent => "uninstallComponent";
    public static string LogsDirectoryName = "Logs";
    /// <summary>
    /// Four-digit year, two-digit month and two-digit day, joined by hyphens.
    /// </summary>
    public static string ImageDirectoryDateFormat => "yyyy-MM-dd";
    public static string ImageFileContentType => "image/jpg";
    public static string GetExternalDataSettings => "ExternalDataFacade/GetExternalDataSettings";
    /// <summary>
    /// Inline SVG markup returned as a string; the \r\n escapes put Windows line breaks between
    /// elements.
    /// </summary>
    public static string AnalyticsIcon => "<svg width=\"48\" height=\"48\" viewBox=\"0 0 48 48\" fill=\"currentColor\" xmlns=\"http://www.w3.org/2000/svg\">\r\n<path d=\"M14 24.75C14 25.4404 14.5596 26 15.25 26C15.9404 26 16.5 25.4404 16.5 24.75V19.25C16.5 18.5596 15.9404 18 15.25 18C14.5596 18 14 18.5596 14 19.25V24.75Z\" fill=\"currentColor\"/>\r\n<path d=\"M19.75 26C19.0596 26 18.5 25.4404 18.5 24.75V15.25C18.5 14.5596 19.0596 14 19.75 14C20.4404 14 21 14.5596 21 15.25V24.75C21 25.4404 20.4404 26 19.75 26Z\" fill=\"currentColor\"/>\r\n<path d=\"M23 24.75C23 25.4404 23.5596 26 24.25 26C24.9404 26 25.5 25.4404 25.5 24.75V17.25C25.5 16.5596 24.9404 16 24.25 16C23.5596 16 23 16.5596 23 17.25V24.75Z\" fill=\"currentColor\"/>\r\n<path d=\"M6 20C6 12.268 12.268 6 20 6C27.732 6 34 12.268 34 20C34 23.4159 32.7766 26.5461 30.7441 28.9763L41.6339 39.8661C42.1221 40.3543 42.1221 41.1457 41.6339 41.6339C41.1458 42.122 40.3543 42.122 39.8662 41.6339L28.9763 30.7441C26.5461 32.7766 23.4159 34 20 34C12.268 34 6 27.732 6 20ZM20 8.5C13.6487 8.5 8.5 13.6487 8.5 20C8.5 26.3513 13.6487 31.5 20 31.5C26.3513 31.5 31.5 26.3513 31.5 20C31.5 13.6487 26.3513 8.5 20 8.5Z\" fill=\"currentColor\"/>\r\n</svg>";
    public static string ListManagementIcon => "<svg width=\"48\" height=\"48\" viewBox=\"0 0 48 48\" fill=\"currentColor\" xmlns=\"http://www.w3.org/2000/svg\">\r\n<path d=\"M19 29.25C19 28.5596 19.5596 28 20.25 28H27.75C28.4404 28 29 28.5596 29 29.25C29 29.9404 28.4404 30.5 27.75 30.5H20.25C19.5596 30.5 19 29.9404 19 29.25ZM16 26C16 27.1046 15.1046 28 14 28C12.8954 28 12 27.1046 12 26C12 24.8954 12.8954 24 14 24C15.1046 24 16 24.8954 16 26ZM34 28C35.1046 28 36 27.1046 36 26C36 24.8954 35.1046 24 34 24C32.8954 24 32 24.8954 32 26C32 27.1046 32.8954 28 34 28ZM8.76513 18.2666L9.19777 16.5H7.25C6.55964 16.5 6 15.9404 6 15.25C6 14.5596 6.55964 14 7.25 14H9.81001L10.6027 10.7633C11.2875 7.96683 13.7941 6 16.6733 6H30.9785C33.769 6 36.2214 7.84986 36.988 10.533L37.9786 14H40.75C41.4404 14 42 14.5596 42 15.25C42 15.9404 41.4404 16.5 40.75 16.5H38.6929L39.1933 18.2513C40.83 18.8422 42 20.4095 42 22.25V39.75C42 41.5449 40.5449 43 38.75 43H35.25C33.4551 43 32 41.5449 32 39.75V36.5H16V39.75C16 41.5449 14.5449 43 12.75 43H9.25C7.45507 43 6 41.5449 6 39.75V22.25C6 20.4251 7.15016 18.8689 8.76513 18.2666ZM13.0309 11.358L11.4043 18H36.5214L34.5842 11.2198C34.1243 9.60991 32.6528 8.5 30.9785 8.5H16.6733C14.9458 8.5 13.4418 9.6801 13.0309 11.358ZM10.25 20.5C9.2835 20.5 8.5 21.2835 8.5 22.25V34H39.5V22.25C39.5 21.2835 38.7165 20.5 37.75 20.5H10.25ZM34.5 39.75C34.5 40.1642 34.8358 40.5 35.25 40.5H38.75C39.1642 40.5 39.5 40.1642 39.5 39.75V36.5H34.5V39.75ZM8.5 36.5V39.75C8.5 40.1642 8.83579 40.5 9.25 40.5H12.75C13.1642 40.5 13.5 40.1642 13.5 39.75V36.5H8.5Z\" fill=\"currentColor\"/>\r\n</svg>";
    public static string SearchOptionDataTypeId => "DataType";
    public static string SearchOptionVehicleColorId => "VehicleColor";
    public static string SearchOptionVehicleMakeId => "VehicleMake";
    public static string SearchOptionVehicleModelId => "VehicleModel";
    public static string SearchOptionVehicleTypeId => "VehicleType";
    public static string SearchOptionZoneId => "Zone";
    public static string SearchOptionLicensePlateId => "LicensePlate";
    public static string SearchOptionSpeedGreaterThanId => "SpeedGreaterThan";
    public static string SearchOptionSpeedLowerThanId => "SpeedLowerThan";
    public static string ConfigSheetFilePathEnvironmentVariable => "ACS_CONFIGURATION_SHEET_CONTENT_FILE_PATH";
    /// <summary>
    /// Doubled braces in an interpolated string produce literal braces, so the value is the
    /// template {occurrenceDateString}/{imageId} with named placeholders left for later
    /// substitution.
    /// </summary>
    public static string GetLicensePlateImageUrl => $"{{occurrenceDateString}}/{{imageId}}";
    public static string ComponentEndpointUrl => "ComponentEndpointFacade/SetEndpoints";
}
