namespace Client.Properties {
    // Strings the camera configuration pages read (the PTZ page's go-to-preset button, the image settings' dewarp parameters, the map view dialog's import button and views tab).
    public partial class Resources {
        
        public static string PtzPresetsView_GoTo {
            get {
                return ResourceManager.GetString("PtzPresetsView_GoTo", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_RadialDistortionX {
            get {
                return ResourceManager.GetString("ImageSettingsControl_RadialDistortionX", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_RadialDistortionY {
            get {
                return ResourceManager.GetString("ImageSettingsControl_RadialDistortionY", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_RadialDistortionZ {
            get {
                return ResourceManager.GetString("ImageSettingsControl_RadialDistortionZ", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_TiltOrientation {
            get {
                return ResourceManager.GetString("ImageSettingsControl_TiltOrientation", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_OpticalCenterX {
            get {
                return ResourceManager.GetString("ImageSettingsControl_OpticalCenterX", resourceCulture);
            }
        }
        
        public static string ImageSettingsControl_OpticalCenterY {
            get {
                return ResourceManager.GetString("ImageSettingsControl_OpticalCenterY", resourceCulture);
            }
        }
        
        public static string MapViewFrameDialog_ImportMap {
            get {
                return ResourceManager.GetString("MapViewFrameDialog_ImportMap", resourceCulture);
            }
        }
        
        public static string MapViewFrameDialog_Views {
            get {
                return ResourceManager.GetString("MapViewFrameDialog_Views", resourceCulture);
            }
        }
    }
}
