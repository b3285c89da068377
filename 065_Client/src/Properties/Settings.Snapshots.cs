// The snapshot settings Common/Snapshots' SnapshotService reads (the same defaults as the general user settings':
// no confirmation message, the folder is shown); written in the designer's form.
namespace Client.Properties {
    
    public sealed partial class Settings {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowConfirmMessageSnapshot {
            get {
                return ((bool)(this["ShowConfirmMessageSnapshot"]));
            }
            set {
                this["ShowConfirmMessageSnapshot"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowSnapshotFolder {
            get {
                return ((bool)(this["ShowSnapshotFolder"]));
            }
            set {
                this["ShowSnapshotFolder"] = value;
            }
        }
    }
}
