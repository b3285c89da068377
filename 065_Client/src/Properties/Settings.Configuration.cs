// The settings the configuration pages' Application/Settings classes read (paths, current workspace, WCF limits) that
// Settings.Designer.cs does not list; written in the designer's form. WCF limits: SessionTimeout in seconds (WCF's
// 10-minute default), reader quotas and object graph size at their maximum so large answers (snapshots, lists) pass.
namespace Client.Properties {
    
    public sealed partial class Settings {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        public global::Client.Application.Workspace.WorkspaceIdentifier CurrentWorkspace {
            get {
                return ((global::Client.Application.Workspace.WorkspaceIdentifier)(this["CurrentWorkspace"]));
            }
            set {
                this["CurrentWorkspace"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseHostNameWhenPossible {
            get {
                return ((bool)(this["UseHostNameWhenPossible"]));
            }
            set {
                this["UseHostNameWhenPossible"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Client.Configuration.Application.Settings.DoNotShowAgainList DoNotShowAgainElements {
            get {
                return ((global::Client.Configuration.Application.Settings.DoNotShowAgainList)(this["DoNotShowAgainElements"]));
            }
            set {
                this["DoNotShowAgainElements"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExportLogsPath {
            get {
                return ((string)(this["ExportLogsPath"]));
            }
            set {
                this["ExportLogsPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FirmwarePath {
            get {
                return ((string)(this["FirmwarePath"]));
            }
            set {
                this["FirmwarePath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SoundFilePath {
            get {
                return ((string)(this["SoundFilePath"]));
            }
            set {
                this["SoundFilePath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ServerReportPath {
            get {
                return ((string)(this["ServerReportPath"]));
            }
            set {
                this["ServerReportPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SnapshotPath {
            get {
                return ((string)(this["SnapshotPath"]));
            }
            set {
                this["SnapshotPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DeviceReporting_Path {
            get {
                return ((string)(this["DeviceReporting_Path"]));
            }
            set {
                this["DeviceReporting_Path"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExportImagePath {
            get {
                return ((string)(this["ExportImagePath"]));
            }
            set {
                this["ExportImagePath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExportVideoPath {
            get {
                return ((string)(this["ExportVideoPath"]));
            }
            set {
                this["ExportVideoPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MapPath {
            get {
                return ((string)(this["MapPath"]));
            }
            set {
                this["MapPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DiskSpaceBufferLocation {
            get {
                return ((string)(this["DiskSpaceBufferLocation"]));
            }
            set {
                this["DiskSpaceBufferLocation"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public int SessionTimeout {
            get {
                return ((int)(this["SessionTimeout"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2147483647")]
        public int ReaderQuotas_MaxArrayLength {
            get {
                return ((int)(this["ReaderQuotas_MaxArrayLength"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("64")]
        public int ReaderQuotas_MaxDepth {
            get {
                return ((int)(this["ReaderQuotas_MaxDepth"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2147483647")]
        public int Serializer_MaxItemsInObjectGraph {
            get {
                return ((int)(this["Serializer_MaxItemsInObjectGraph"]));
            }
        }
    }
}
