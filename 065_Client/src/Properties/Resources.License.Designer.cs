// The strings of the licence selection window (Configuration/Server/License/UI/LicenseSelectionDialog).
namespace Client.Properties {
    public partial class Resources {
        
        public static string License_AddMoreLicenses {
            get {
                return ResourceManager.GetString("License_AddMoreLicenses", resourceCulture);
            }
        }
        
        public static string License_DemoInformationExpired {
            get {
                return ResourceManager.GetString("License_DemoInformationExpired", resourceCulture);
            }
        }
        
        public static string License_DemoInformationNotStarted {
            get {
                return ResourceManager.GetString("License_DemoInformationNotStarted", resourceCulture);
            }
        }
        
        public static string License_DemoInformationStarted {
            get {
                return ResourceManager.GetString("License_DemoInformationStarted", resourceCulture);
            }
        }
        
        public static string License_DemoInvalidLicenseModeError {
            get {
                return ResourceManager.GetString("License_DemoInvalidLicenseModeError", resourceCulture);
            }
        }
        
        public static string License_DemoUnknownError {
            get {
                return ResourceManager.GetString("License_DemoUnknownError", resourceCulture);
            }
        }
        
        public static string License_DemoUserPrivilegesError {
            get {
                return ResourceManager.GetString("License_DemoUserPrivilegesError", resourceCulture);
            }
        }
        
        public static string License_OneInvalidLicenseModeError {
            get {
                return ResourceManager.GetString("License_OneInvalidLicenseModeError", resourceCulture);
            }
        }
        
        public static string License_OneUnknownError {
            get {
                return ResourceManager.GetString("License_OneUnknownError", resourceCulture);
            }
        }
        
        public static string License_OneUserPrivilegesError {
            get {
                return ResourceManager.GetString("License_OneUserPrivilegesError", resourceCulture);
            }
        }
        
        public static string License_StartDemoModeFailed {
            get {
                return ResourceManager.GetString("License_StartDemoModeFailed", resourceCulture);
            }
        }
        
        public static string License_StartOneModeFailed {
            get {
                return ResourceManager.GetString("License_StartOneModeFailed", resourceCulture);
            }
        }
        
        public static string StartupLicenseSelection_Demo {
            get {
                return ResourceManager.GetString("StartupLicenseSelection_Demo", resourceCulture);
            }
        }
        
        public static string StartupLicenseSelection_Free {
            get {
                return ResourceManager.GetString("StartupLicenseSelection_Free", resourceCulture);
            }
        }
        
        public static string StartupLicenseSelection_Licensed {
            get {
                return ResourceManager.GetString("StartupLicenseSelection_Licensed", resourceCulture);
            }
        }
    }
}
