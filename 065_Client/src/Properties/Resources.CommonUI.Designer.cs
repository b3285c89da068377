namespace Client.Properties {
    // Strings the Common/UI controls and dialogs read (the manual recorder overlay, the password warning dialog).
    public partial class Resources {
        
        public static string ManualRecorderButton_Rec {
            get {
                return ResourceManager.GetString("ManualRecorderButton_Rec", resourceCulture);
            }
        }
        
        public static string ManualRecorderButton_Stop {
            get {
                return ResourceManager.GetString("ManualRecorderButton_Stop", resourceCulture);
            }
        }
        
        public static string PasswordWarning_Camera_DialogDescription {
            get {
                return ResourceManager.GetString("PasswordWarning_Camera_DialogDescription", resourceCulture);
            }
        }
        
        public static string PasswordWarning_Camera_NameHeader {
            get {
                return ResourceManager.GetString("PasswordWarning_Camera_NameHeader", resourceCulture);
            }
        }
        
        public static string PasswordWarning_Camera_GroupBoxHeader {
            get {
                return ResourceManager.GetString("PasswordWarning_Camera_GroupBoxHeader", resourceCulture);
            }
        }
        
        public static string PasswordWarning_Device_DialogDescription {
            get {
                return ResourceManager.GetString("PasswordWarning_Device_DialogDescription", resourceCulture);
            }
        }
        
        public static string PasswordWarning_Device_NameHeader {
            get {
                return ResourceManager.GetString("PasswordWarning_Device_NameHeader", resourceCulture);
            }
        }
        
        public static string PasswordWarning_Device_GroupBoxHeader {
            get {
                return ResourceManager.GetString("PasswordWarning_Device_GroupBoxHeader", resourceCulture);
            }
        }
    }
}
