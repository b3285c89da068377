namespace CA.Core.FeatureToggling
{
    using CA.Core.FeatureToggling.Private;

    /// <summary>
    /// Feature toggles prefixed with the "Switch.Telvonex.DevelopmentFeatures." prefix.
    /// </summary>
    public static class DevelopmentFeatures
    {
        /// <summary>
        /// Gets a value indicating whether secure remote access will use local servers
        /// </summary>
        [DevelopmentFeature("Enable SRA for local access (good for testing SRA on local computer)", TelvonexProductType.Client)]
        public static bool SraEnableLocal => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating if Telvonex Onvif cameras will be listed in discovered devices
        /// </summary>
        [DevelopmentFeature("Discover Telvonex cameras as Onvif devices", TelvonexProductType.Server)]
        public static bool DiscoverTelvonexOnvifCameras => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the client and server run in system server mode.
        /// </summary>
        [DevelopmentFeature("Run in system server mode", TelvonexProductType.Client, TelvonexProductType.Server)]
        public static bool IsSystemServer => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether this system should prevent multiple instances of the client.
        /// </summary>
        [DevelopmentFeature("Force only one instance of the client per user", true, TelvonexProductType.Client)]
        public static bool SingleInstance => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the accws_dev config should be used as service url for accws.
        /// </summary>
        [DevelopmentFeature("Use the development servers for ACC WS", TelvonexProductType.Client, TelvonexProductType.Server)]
        public static bool AccWsDev => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether or not that system can send user specific telemetry information
        /// such that computer name and windows user name . Enabling this feature toggle is for
        /// debugging purpose only
        /// </summary>
        [DevelopmentFeature("Send telemetry information such as computer name and Windows user name to Azure", TelvonexProductType.Client, TelvonexProductType.Server)]
        public static bool SendUserTelemetry => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether or not that the exception logging should use default stack traces or the cleaned up .
        /// default stack traces should only be enabled for debugging purpose
        /// </summary>
        [DevelopmentFeature("Enables default stack traces for exception logging, otherwise stack traces are cleaned up", TelvonexProductType.Client, TelvonexProductType.Server)]
        public static bool UseDefaultStackTraces => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether or not web security is disabled . Enables a debugging port for web pages.
        /// This feature toggle is for debugging purpose only
        /// </summary>
        [DevelopmentFeature("Enables a debugging port for web pages.", TelvonexProductType.Client)]
        public static bool DisableWebSecurity => DevelopmentFeaturesHelper.Get();
 
        /// <summary>
        /// Gets a value indicating whether or not Windows client api Https endpoints are enabled on the server side. 
        /// </summary>
        [DevelopmentFeature("Enables server side windows client API Https endpoints.", TelvonexProductType.Server)]
        public static bool WindowsClientApiHttpsEndpoints => DevelopmentFeaturesHelper.Get();
        
        /// <summary>
        /// Gets a value indicating whether to reuse existing Onvif media profiles by default
        /// </summary>
        [DevelopmentFeature("Reuses existing Onvif media profiles by default", TelvonexProductType.Server)]
        public static bool ReuseExistingOnvifMediaProfile => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether metadata should be included when exporting a video to mkv.
        /// </summary>
        [DevelopmentFeature("Include metadata when exporting to mkv", TelvonexProductType.Client)]
        public static bool IncludeMetadataOnExport => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether it shall be possible to include a json file with the metadata when exporting
        /// </summary>
        [DevelopmentFeature("Enables the option to include json with metadata when exporting", TelvonexProductType.Client)]
        public static bool IncludeJsonOnExport => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether alarms should be sent on media stream exceptions
        /// </summary>
        [DevelopmentFeature("Enables sending alarms on streaming media exceptions", TelvonexProductType.Server)]
        public static bool SendAlarmsOnStreamingError => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the ACS Pro features are enabled.
        /// </summary>
        [DevelopmentFeature("Common toggle for ACS Pro features.", true, TelvonexProductType.Server, TelvonexProductType.Client)]
        public static bool ACSP => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the stage device status server should be used.
        /// </summary>
        [DevelopmentFeature("Toggles the stage environment for connected cloud services.", false, TelvonexProductType.Server, TelvonexProductType.Client)]
        public static bool CloudStaging => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether exporting using the asf format should be enabled.
        /// </summary>
        [DevelopmentFeature("Enables exporting using the ASF format.", true, TelvonexProductType.Client)]
        public static bool EnableAsf => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the Secure Remote Access v2 service should be used.
        /// </summary>
        [DevelopmentFeature("Enables Secure Remote Access v2.", true, TelvonexProductType.Client)]
        public static bool SRAv2 => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the Secure Remote Access v2 service should force TURN-server relaying.
        /// </summary>
        [DevelopmentFeature("Forces Secure Remote Access v2 to utilize TURN-server relaying.", false, TelvonexProductType.Client)]
        public static bool SRAv2ForceTurn => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether local Secure Remote Access v2 servers should be enabled.
        /// </summary>
        [DevelopmentFeature("Stops filtering of local Secure Remote Access v2 servers.", false, TelvonexProductType.Client)]
        public static bool SRAv2EnableLocal => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the VMS web client composition features should be enabled.
        /// </summary>
        [DevelopmentFeature("Enables features related to the web client composition", true, TelvonexProductType.Server)]
        public static bool VmsWebClientComposition => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether Kerberos authentication should be enabled for the Windows client API.
        /// </summary>
        [DevelopmentFeature("Enables Kerberos authentication for the Windows client API.", true, TelvonexProductType.Client, TelvonexProductType.Server)]
        public static bool EnableKerberos => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether we should use the leaf or CA certificate for SSL pinning
        /// </summary>
        [DevelopmentFeature("Changes certificate pinning to pin the CA certificate instead of the leaf certificate.", TelvonexProductType.Client, TelvonexProductType.Server, TelvonexProductType.ServiceControl)]
        public static bool CACertificatePinning => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the Component Configuration page content should be enabled by default.
        /// </summary>
        [DevelopmentFeature("Enables the Component Configuration page content by default.", TelvonexProductType.Client)]
        public static bool Components => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether license splash warnings should be ignored.
        /// These messages appear before we become unlicensed
        /// </summary>
        [DevelopmentFeature("Ignore license splash warnings that appear before the system becomes unlicensed.", TelvonexProductType.Client)]
        public static bool IgnoreLicenseWarnings => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the InternetAvailabilityService can always return offline else
        /// it will utilize its regular mechanics to determine availability
        /// </summary>
        [DevelopmentFeature("Force the InternetAvailabilityService to always return offline.", TelvonexProductType.Client, TelvonexProductType.Server, TelvonexProductType.ServiceControl)]
        public static bool ForceOffline => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the InternetAvailabilityService can always return online else
        /// it will utilize its regular mechanics to determine availability.
        /// 
        /// NOTE! ForceOnline has higher priority than ForceOffline
        /// </summary>
        [DevelopmentFeature("Force the InternetAvailabilityService to always return online. ForceOnline has higher priority than ForceOffline", TelvonexProductType.Client, TelvonexProductType.Server, TelvonexProductType.ServiceControl)]
        public static bool ForceOnline => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the check for the analyticscg component to be running during camera installation should be bypassed.
        /// </summary>
        [DevelopmentFeature("Bypasses the check for the analyticscg component to be running during camera installation.", TelvonexProductType.Server)]
        public static bool BypassAnalyticscg => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the webproxy verification of hostname should accept any hostname when enabled.
        /// </summary>
        [DevelopmentFeature("Allows for any hostname to connect to webproxy.", TelvonexProductType.Server)]
        public static bool AnyHostNameForWebProxy => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether it is allowed to install device component packages (in component pack)
        /// where the signature can't be fully validated because telvonex certificates are missing from the package.
        /// </summary>
        [DevelopmentFeature("Allows installation of components where the component signature cannot be fully validated.", TelvonexProductType.Server)]
        public static bool AllowComponentInstallationWithPartialValidation => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether it is enabled to send detailed telemetry events about WindowsClientApi calls.
        /// </summary>
        [DevelopmentFeature("Enables detailed telemetry for WindowsClientApi calls. Will create many events, use with care", TelvonexProductType.Server)]
        public static bool SendDetailedWindowsClientApiCallTelemetry => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether Edit Device Connection config is enabled.
        /// </summary>
        [DevelopmentFeature("Allow configuration of connection info in edit camera dialog and other devices", TelvonexProductType.Client)]
        public static bool AllowEditCameraConnectionConfiguration => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the API method GetRecordings is enabled in External API
        /// </summary>
        [DevelopmentFeature("Enables the API method GetRecordings in the External API", true, TelvonexProductType.Server)]
        public static bool EnableExternalApiGetRecordings => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether a postgresql installation is used or a MSSQL LocalDB
        /// </summary>
        [DevelopmentFeature("Adds PostgreSQL as Database management system", true, TelvonexProductType.Server, TelvonexProductType.ServiceControlConsole, TelvonexProductType.ServiceControl, TelvonexProductType.Setup)]
        public static bool PostgreSql => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether NATS events conveying information about successful installations of device components should be sent.
        /// </summary>
        [DevelopmentFeature("Enables sending events for successfully installed device ids via NATS.", TelvonexProductType.Server)]
        public static bool SendInstalledDevicesEvents => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating the possibility to prevent signature validation when installing components.
        /// </summary>
        [DevelopmentFeature("Prevent signature validation when installing components", TelvonexProductType.Server)]
        public static bool DisableComponentSignatureValidation => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether it shall be possible to upgrade motion algorithm
        /// </summary>
        [DevelopmentFeature("Enables upgrade for motion detection. E.g. if a device is using VMD, it would be possible to upgrade to AOA if device supports that.", TelvonexProductType.Server)]
        public static bool EnableMotionDetectionUpgrade => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether it shall be possible to send custom split views (a.ka focusflow) to muscha decoders.
        /// </summary>
        [DevelopmentFeature("Allow custom split views to be sent to a Muscha decoder.", TelvonexProductType.Client)]
        public static bool AllowCustomSplitViews => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether it shall be possible to make connection via the API gateway
        /// </summary>
        [DevelopmentFeature("Connect Windows Client API TCP and streaming on port 443", true, TelvonexProductType.Client)]
        public static bool RouteViaApiGateway => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the check box for allow internet access setting is shown.
        /// </summary>
        [DevelopmentFeature("Shows the Allow internet access checkbox in server settings.", false, TelvonexProductType.Server)]
        public static bool EnableAllowInternetAccessCheckBox => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether white list is enabled during deserialization in Remoting.
        /// </summary>
        [DevelopmentFeature("Enables white list during deserialization in remoting.", true, TelvonexProductType.Client, TelvonexProductType.Server)]
        public static bool EnableDeserializationWhitelist => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the new schedule user interface is enabled.
        /// </summary>
        [DevelopmentFeature("Enables the new schedule user interface.", false, TelvonexProductType.Client)]
        public static bool EnableNewScheduleUI => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the SD card features are enabled.
        /// </summary>
        [DevelopmentFeature("Enables the new SD card features.", false, TelvonexProductType.Client, TelvonexProductType.Server)]
        public static bool SdCardStorage => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether the CefSharp browser cache should be cleared when initializing the client.
        /// </summary>
        [DevelopmentFeature("Clears CefSharp browser cache when initializing the client.", false, TelvonexProductType.Client)]
        public static bool ClearBrowserCacheOnStartup => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether virtual keyboard requests should be allowd from the CefSharp browser when no keyboard is detected.
        /// </summary>
        [DevelopmentFeature("Allows virtual keyboard requests from the CefSharp browser when no keyboard is detected.", true, TelvonexProductType.Client)]
        public static bool AllowBrowserVirtualKeyboardRequests => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating whether daily / nightly jobs should be executed every hour instead of every day.
        /// </summary>
        [DevelopmentFeature("Triggers daily/nightly jobs every hour instead of every day", false, TelvonexProductType.Server)]
        public static bool EnableFrequentDailyJobs => DevelopmentFeaturesHelper.Get();

        /// <summary>
        /// Gets a value indicating that multi sensor cameras are allowed to use Telvonex Object Analytics.
        /// </summary>
        [DevelopmentFeature("Allows multi sensor cameras to use Telvonex Object Analytics.", false, TelvonexProductType.Server)]
        public static bool AllowAoaOnMultiSensorCameras => DevelopmentFeaturesHelper.Get();

        [DevelopmentFeature("Show the client's tabs instead of its workspaces", TelvonexProductType.Client)]
        public static bool NewClientStructure => DevelopmentFeaturesHelper.Get();

        [DevelopmentFeature("Use the ACS Pro user interface", TelvonexProductType.Client)]
        public static bool ACSPUI => DevelopmentFeaturesHelper.Get();

        [DevelopmentFeature("Use the update service agent", TelvonexProductType.Client)]
        public static bool UpdateServiceAgent => DevelopmentFeaturesHelper.Get();

        [DevelopmentFeature("Enable plug-ins", TelvonexProductType.Client)]
        public static bool Plugins => DevelopmentFeaturesHelper.Get();

        [DevelopmentFeature("Show the older health monitoring configuration page", TelvonexProductType.Client)]
        public static bool OldHealthMonitoringConfigurationPage => DevelopmentFeaturesHelper.Get();
    }
}
