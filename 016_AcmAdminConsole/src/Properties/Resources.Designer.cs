namespace AcmAdminConsole.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("AcmAdminConsole.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Usage_Backup
        {
            get { return ResourceManager.GetString("Usage_Backup", resourceCulture); }
        }

        internal static string Usage_BackupCount
        {
            get { return ResourceManager.GetString("Usage_BackupCount", resourceCulture); }
        }

        internal static string Usage_BackupDir
        {
            get { return ResourceManager.GetString("Usage_BackupDir", resourceCulture); }
        }

        internal static string Usage_BypassProxy
        {
            get { return ResourceManager.GetString("Usage_BypassProxy", resourceCulture); }
        }

        internal static string Usage_Caption
        {
            get { return ResourceManager.GetString("Usage_Caption", resourceCulture); }
        }

        internal static string Usage_Help
        {
            get { return ResourceManager.GetString("Usage_Help", resourceCulture); }
        }

        internal static string Usage_IncreaseMediaProfile
        {
            get { return ResourceManager.GetString("Usage_IncreaseMediaProfile", resourceCulture); }
        }

        internal static string Usage_MetadataExchange
        {
            get { return ResourceManager.GetString("Usage_MetadataExchange", resourceCulture); }
        }

        internal static string Usage_Name
        {
            get { return ResourceManager.GetString("Usage_Name", resourceCulture); }
        }

        internal static string Usage_Port
        {
            get { return ResourceManager.GetString("Usage_Port", resourceCulture); }
        }

        internal static string Usage_ProxyAddress
        {
            get { return ResourceManager.GetString("Usage_ProxyAddress", resourceCulture); }
        }

        internal static string Usage_ProxyBypassAddresses
        {
            get { return ResourceManager.GetString("Usage_ProxyBypassAddresses", resourceCulture); }
        }

        internal static string Usage_ProxyPort
        {
            get { return ResourceManager.GetString("Usage_ProxyPort", resourceCulture); }
        }

        internal static string Usage_Restart
        {
            get { return ResourceManager.GetString("Usage_Restart", resourceCulture); }
        }

        internal static string Usage_SSL
        {
            get { return ResourceManager.GetString("Usage_SSL", resourceCulture); }
        }

        internal static string Usage_Start
        {
            get { return ResourceManager.GetString("Usage_Start", resourceCulture); }
        }

        internal static string Usage_Stop
        {
            get { return ResourceManager.GetString("Usage_Stop", resourceCulture); }
        }

        internal static string Usage_UseDisableProxy
        {
            get { return ResourceManager.GetString("Usage_UseDisableProxy", resourceCulture); }
        }

        internal static string Usage_UseManualProxy
        {
            get { return ResourceManager.GetString("Usage_UseManualProxy", resourceCulture); }
        }

        internal static string Usage_WebServicePort
        {
            get { return ResourceManager.GetString("Usage_WebServicePort", resourceCulture); }
        }

        internal static string Usage_WebServices
        {
            get { return ResourceManager.GetString("Usage_WebServices", resourceCulture); }
        }
    }
}
