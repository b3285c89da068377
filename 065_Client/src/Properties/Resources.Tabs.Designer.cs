namespace Client.Properties {
    // Strings the tab and common dialogs read (the camera settings web dialog's step forward, the web page views' notice, the
    // extended edition dialogs' download link).
    public partial class Resources {
        
        public static string DownloadInstaller {
            get {
                return ResourceManager.GetString("DownloadInstaller", resourceCulture);
            }
        }
        
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        public static string WebPageView_NotAvailable {
            get {
                return ResourceManager.GetString("WebPageView_NotAvailable", resourceCulture);
            }
        }
    }
}
