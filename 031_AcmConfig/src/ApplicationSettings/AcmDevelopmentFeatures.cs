/*
 * Decides once, at construction, which set of UI and feature flags the application runs with. The
 * constructor first applies the baseline from Default, then picks at most one profile. The system
 * server profile wins when DevelopmentFeatures.IsSystemServer is set or the command line holds
 * SystemServer. Otherwise config workspace is tried, then certificate management, each matched by
 * a bare or double-dash argument. Some properties are instead forwarded from the static
 * DevelopmentFeatures class on every read.
 */
using System;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using CA.Core.FeatureToggling;

namespace AcmConfig.ApplicationSettings
{
    [SingleInstance]
    public class AcmDevelopmentFeatures : IDevelopmentFeatures
    {
        public bool SystemServer { get; private set; }

        public bool CertificateManagement { get; private set; }

        public bool FeatureDescription { get; private set; }

        public bool ConfigurationWorkspace { get; private set; }

        public bool ConfigurationWorkspaceTabs { get; private set; }

        public bool ServerLists { get; private set; }

        public bool NewConnection { get; private set; }

        public bool NewClientStructure { get; private set; }

        /// <summary>
        /// Unlike the settable flags, this and the other expression-bodied properties are not fixed
        /// at construction; each read returns the current static value.
        /// </summary>
        public bool CACertificatePinning => DevelopmentFeatures.CACertificatePinning;

        public bool SRAv2EnableLocal => DevelopmentFeatures.SraEnableLocal;

        /// <summary>
        /// MicrosoftAuthentication, SystemDescription and EnableAllowInternetAccessCheckBox are
        /// assigned by no method in this class, so they always read false.
        /// </summary>
        public bool MicrosoftAuthentication { get; private set; }

        public bool SystemDescription { get; private set; }

        public bool EnableAllowInternetAccessCheckBox { get; private set; }

        public bool RouteViaApiGateway => DevelopmentFeatures.RouteViaApiGateway;

        public bool AllowEditCameraConnectionConfiguration => DevelopmentFeatures.AllowEditCameraConnectionConfiguration;

        public bool SdCardStorage => DevelopmentFeatures.SdCardStorage;

        public AcmDevelopmentFeatures()
        {
            // Default must run first because none of the profile methods sets NewClientStructure,
            // so it stays false from here in every profile.
            Default();

            // Contains compares whole arguments case-sensitively, so "--SystemServer=1" or
            // "systemserver" does not match. Because of the else-if chain, passing both
            // SystemServer and ConfigWorkspace selects only the system server profile.
            if(DevelopmentFeatures.IsSystemServer ||
               Environment.GetCommandLineArgs().Contains("SystemServer") ||
               Environment.GetCommandLineArgs().Contains("--SystemServer"))
            {
                SystemServerSettings();
            }
            else if(Environment.GetCommandLineArgs().Contains("ConfigWorkspace") ||
                    Environment.GetCommandLineArgs().Contains("--ConfigWorkspace"))
            {
                ConfigWorkspace();
            }
            else if(Environment.GetCommandLineArgs().Contains("CertificateManagement") ||
                    Environment.GetCommandLineArgs().Contains("--CertificateManagement"))
            {
                CertificateManagementSettings();
            }
        }

        private void Default()
        {
            this.SystemServer = false;
            this.CertificateManagement = false;
            this.ConfigurationWorkspace = false;
            this.ConfigurationWorkspaceTabs = false;
            this.ServerLists = true;
            this.NewConnection = true;
            this.NewClientStructure = false;
            this.FeatureDescription = false;
        }

        private void SystemServerSettings()
        {
            this.SystemServer = true;
            this.CertificateManagement = false;

            this.ConfigurationWorkspace = true;
            this.ConfigurationWorkspaceTabs = true;
            this.ServerLists = false;
            this.NewConnection = false;
            this.FeatureDescription = false;
        }

        private void ConfigWorkspace()
        {
            this.SystemServer = false;
            this.CertificateManagement = false;

            this.ConfigurationWorkspace = true;
            this.ConfigurationWorkspaceTabs = true;
            this.ServerLists = false;
            this.NewConnection = false;
            this.FeatureDescription = false;
        }

        private void CertificateManagementSettings()
        {
            this.SystemServer = false;
            this.CertificateManagement = true;

            this.ConfigurationWorkspace = false;
            this.ConfigurationWorkspaceTabs = false;
            this.ServerLists = true;
            this.NewConnection = true;
            this.FeatureDescription = false;
        }
    }
}
