namespace Client.Properties {
    // The strings the application menu's windows and the logs add (their values are in Resources.resx).
    public partial class Resources {
        
        public static string AboutDialog_HomePage {
            get {
                return ResourceManager.GetString("AboutDialog_HomePage", resourceCulture);
            }
        }
        
        public static string LogTabView_CompactMode {
            get {
                return ResourceManager.GetString("LogTabView_CompactMode", resourceCulture);
            }
        }
    }
}
