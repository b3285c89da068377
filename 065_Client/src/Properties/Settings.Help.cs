// The help viewer's contents pane width the legacy help service (Application/Help/Private/LegacyHelpService) stores and
// opens the viewer with; written in the designer's form.
namespace Client.Properties {
    
    public sealed partial class Settings {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250")]
        public double HelpViewerNavigationWidth {
            get {
                return ((double)(this["HelpViewerNavigationWidth"]));
            }
            set {
                this["HelpViewerNavigationWidth"] = value;
            }
        }
    }
}
