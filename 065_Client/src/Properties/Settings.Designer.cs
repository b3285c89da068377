#pragma warning disable 1591

namespace Client.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsAutoStart {
            get {
                return ((bool)(this["IsAutoStart"]));
            }
            set {
                this["IsAutoStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Client.Configuration.Application.Settings.MyTelvonexAccount MyTelvonexAccount {
            get {
                return ((global::Client.Configuration.Application.Settings.MyTelvonexAccount)(this["MyTelvonexAccount"]));
            }
            set {
                this["MyTelvonexAccount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Client.Configuration.Application.Settings.Servers.SerializableServerLists ServerLists {
            get {
                return ((global::Client.Configuration.Application.Settings.Servers.SerializableServerLists)(this["ServerLists"]));
            }
            set {
                this["ServerLists"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ServerLists_export_import_filepath {
            get {
                return ((string)(this["ServerLists_export_import_filepath"]));
            }
            set {
                this["ServerLists_export_import_filepath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Client.Configuration.Application.Settings.Servers.ServerData LastLogin_LocalServerData {
            get {
                return ((global::Client.Configuration.Application.Settings.Servers.ServerData)(this["LastLogin_LocalServerData"]));
            }
            set {
                this["LastLogin_LocalServerData"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00000000-0000-0000-0000-000000000000")]
        public global::Telvonex.ClientCommunication.Servers.ServerId LastSelectedServer {
            get {
                return ((global::Telvonex.ClientCommunication.Servers.ServerId)(this["LastSelectedServer"]));
            }
            set {
                this["LastSelectedServer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Client.Configuration.Application.Settings.Servers.SerializableServerList LastLogin_LastUsedServers {
            get {
                return ((global::Client.Configuration.Application.Settings.Servers.SerializableServerList)(this["LastLogin_LastUsedServers"]));
            }
            set {
                this["LastLogin_LastUsedServers"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsAutoLogOn {
            get {
                return ((bool)(this["IsAutoLogOn"]));
            }
            set {
                this["IsAutoLogOn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShouldUpgradeSettings {
            get {
                return ((bool)(this["ShouldUpgradeSettings"]));
            }
            set {
                this["ShouldUpgradeSettings"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Client.Configuration.Application.Settings.WindowConfiguration MainWindowConfiguration {
            get {
                return ((global::Client.Configuration.Application.Settings.WindowConfiguration)(this["MainWindowConfiguration"]));
            }
            set {
                this["MainWindowConfiguration"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsIncludeRemoteServersSelected {
            get {
                return ((bool)(this["IsIncludeRemoteServersSelected"]));
            }
            set {
                this["IsIncludeRemoteServersSelected"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Client.Application.Settings.CertificatePinning.SerializablePinnedCertificates PinnedCertificates {
            get {
                return ((global::Client.Application.Settings.CertificatePinning.SerializablePinnedCertificates)(this["PinnedCertificates"]));
            }
            set {
                this["PinnedCertificates"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SecureRemoteAccessV2Account {
            get {
                return ((string)(this["SecureRemoteAccessV2Account"]));
            }
            set {
                this["SecureRemoteAccessV2Account"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Client.Configuration.Application.Settings.WindowConfiguration HotkeysWindowConfiguration {
            get {
                return ((global::Client.Configuration.Application.Settings.WindowConfiguration)(this["HotkeysWindowConfiguration"]));
            }
            set {
                this["HotkeysWindowConfiguration"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        public global::Client.Application.Workspace.WorkspaceIdentifier LastUsedWorkspace {
            get {
                return ((global::Client.Application.Workspace.WorkspaceIdentifier)(this["LastUsedWorkspace"]));
            }
            set {
                this["LastUsedWorkspace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Client.Configuration.Application.Settings.Acs.LiveViewSettingsList LiveViewSettingsList {
            get {
                return ((global::Client.Configuration.Application.Settings.Acs.LiveViewSettingsList)(this["LiveViewSettingsList"]));
            }
            set {
                this["LiveViewSettingsList"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUsingCustomStartupWorkspace {
            get {
                return ((bool)(this["IsUsingCustomStartupWorkspace"]));
            }
            set {
                this["IsUsingCustomStartupWorkspace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustomStartupWorkspace {
            get {
                return ((string)(this["CustomStartupWorkspace"]));
            }
            set {
                this["CustomStartupWorkspace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsUsingCustomStartupServer {
            get {
                return ((bool)(this["IsUsingCustomStartupServer"]));
            }
            set {
                this["IsUsingCustomStartupServer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Telvonex.ClientCommunication.Servers.ServerId CustomStartupServer {
            get {
                return ((global::Telvonex.ClientCommunication.Servers.ServerId)(this["CustomStartupServer"]));
            }
            set {
                this["CustomStartupServer"] = value;
            }
        }
    }
}

#pragma warning restore 1591
