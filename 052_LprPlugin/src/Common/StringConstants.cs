/*
 * Gathers the plugin's shared strings: its id, the registry key path, the folder names used to
 * build the log directory, event type names, and relative service endpoint paths.
 */
namespace Lpr.Plugin.Common
{
    public static class StringConstants
    {
        public static string PlugInId = "licenseplateplugin";
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; each doubled backslash is one path separator.
        /// </summary>
        public static string RegistryBaseAddress = "Software\\Telvonex Communications\\PribeVo Server";
        public static string ExternalDataType = "LicensePlate";
        public static string CalmeLixpanyName = "Telvonex Communications";
        public static string ACSServerName = "PribeVo Server";
        /// <summary>
        /// Verbatim string, so its single backslash is a literal separator and the value spans two
        /// folder levels.
        /// </summary>
        public static string PluginsFolder = @"Plugins\Installed";
        /// <summary>
        /// Expression-bodied, so these members are read-only properties, unlike the assignable
        /// fields above.
        /// </summary>
        public static string DeviceChangedEvent => "DeviceChangedEvent";
        public static string LicensePlateEvent => "LicensePlateEvent";

        public static string AddExternalDataUrl = "ExternalDataFacade/AddExternalData";
        public static string AddExternalDataSourceUrl = "ExternalDataSourceFacade/AddExternalDataSource";
        public static string GetExternalDataSourceListUrl = "ExternalDataSourceFacade/GetExternalDataSourceList";
        public static string LicensePlateSubscriptionUrl = "LicensePlateExternalFacade/SubscribeToLicensePlateEvents";
        public static string DeviceEventsSessionUrl => "EventSubscriptionFacade/GetEventsSession";
        public static string DeviceEventsUrl => "EventSubscriptionFacade/GetEvents";
        public static string GetDeviceListUrl => "DeviceListFacade/GetDeviceList";


    }
}
