/*
 * Builds one fixed set of development feature flags when the object is created. A baseline is
 * applied first, then command-line switches and a static system-server flag layer overrides on
 * top. Some flags are stored once here, while others are read from the static DevelopmentFeatures
 * on every access.
 */
using System;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;

namespace AcsConfig.ApplicationSettings
{
    [SingleInstance]
    public class AcsDevelopmentFeatures
        : IDevelopmentFeatures
    {
        public AcsDevelopmentFeatures()
        {
            // Default must run first so every stored flag has a value; each later step changes
            // only the flags it sets.
            Default();
            // The static flag, or a whole argument equal to "SystemServer" or "--SystemServer",
            // enables this mode. Matching is exact and case-sensitive, so "--systemserver" does
            // not count.
            if (DevelopmentFeatures.IsSystemServer
                || Environment.GetCommandLineArgs().Contains("SystemServer")
                || Environment.GetCommandLineArgs().Contains("--SystemServer"))
            {
                SystemServerSettings();
            }
            // This runs after the system-server step and sets only NewClientStructure, so the two
            // switches combine.
            if (Environment.GetCommandLineArgs().Contains("NewClientStructure")
                || Environment.GetCommandLineArgs().Contains("--NewClientStructure"))
            {
                NewClientStructureSettings();
            }
            if (Environment.GetCommandLineArgs().Contains("HealthMonitoring")
                || Environment.GetCommandLineArgs().Contains("--HealthMonitoring"))
            {
                HealthMonitoringSettings();
            }
        }

        public bool SystemServer { get; private set; }
        /// <summary>
        /// These getters hold no state and return the current static value each time they are read.
        /// </summary>
        public bool CACertificatePinning => DevelopmentFeatures.CACertificatePinning;
        public bool RouteViaApiGateway => DevelopmentFeatures.RouteViaApiGateway;
        public bool AllowEditCameraConnectionConfiguration => DevelopmentFeatures.AllowEditCameraConnectionConfiguration;
        public bool SdCardStorage => DevelopmentFeatures.SdCardStorage;
        public bool CertificateManagement { get; private set; }
        public bool FeatureDescription { get; private set; }
        public bool NewClientStructure { get; private set; }
        public bool ConfigurationWorkspace { get; private set; }
        public bool ConfigurationWorkspaceTabs { get; private set; }
        public bool ServerLists { get; private set; }
        public bool NewConnection { get; private set; }
        public bool HealthMonitoring { get; private set; }

        public bool SRAv2EnableLocal => DevelopmentFeatures.SraEnableLocal;

        public bool MicrosoftAuthentication { get; private set; }

        public bool SystemDescription { get; private set; }

        public bool EnableAllowInternetAccessCheckBox { get; private set; }

        private void Default()
        {
            SystemServer = false;
            CertificateManagement = false;
            ConfigurationWorkspace = true;

            ConfigurationWorkspaceTabs = false;

            ServerLists = true;
            NewConnection = true;
            NewClientStructure = false;
            FeatureDescription = false;
            HealthMonitoring = false;
        }

        /// <summary>
        /// Compared with the baseline, ServerLists and NewConnection go from true to false and
        /// ConfigurationWorkspaceTabs turns on. NewClientStructure and HealthMonitoring are left as
        /// they are.
        /// </summary>
        private void SystemServerSettings()
        {
            SystemServer = true;
            CertificateManagement = false;
            ConfigurationWorkspace = true;
            ConfigurationWorkspaceTabs = true;
            ServerLists = false;
            NewConnection = false;
            FeatureDescription = false;
        }

        private void NewClientStructureSettings()
        {
            NewClientStructure = true;
        }

        private void HealthMonitoringSettings()
        {
            HealthMonitoring = true;
        }
    }
}
