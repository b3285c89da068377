// The playback stream buffer settings Recording/StreamBuffer reads (memory buffer size in bytes, disk buffer segment
// frames, file read buffer in bytes, file wait timeout in ms, disk space limits in bytes, whether the memory buffer is
// used: "True"/"False", empty for the platform's default) that Settings.Designer.cs does not list; written in the
// designer's form.
namespace Client.Properties {
    
    public sealed partial class Settings {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsUsingDefaultDiskSpaceBufferLocation {
            get {
                return ((bool)(this["IsUsingDefaultDiskSpaceBufferLocation"]));
            }
            set {
                this["IsUsingDefaultDiskSpaceBufferLocation"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UseMemoryBuffer {
            get {
                return ((string)(this["UseMemoryBuffer"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1073741824")]
        public int MaximumVideoMemoryBufferSize {
            get {
                return ((int)(this["MaximumVideoMemoryBufferSize"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public int DiskSpaceBufferFramesPerFile {
            get {
                return ((int)(this["DiskSpaceBufferFramesPerFile"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1048576")]
        public int DiskSpaceBufferMediaFileReadBufferSize {
            get {
                return ((int)(this["DiskSpaceBufferMediaFileReadBufferSize"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5000")]
        public int PlaybackDiskBufferTimeout {
            get {
                return ((int)(this["PlaybackDiskBufferTimeout"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsUsingDefaultDiskSpaceRatio {
            get {
                return ((bool)(this["IsUsingDefaultDiskSpaceRatio"]));
            }
            set {
                this["IsUsingDefaultDiskSpaceRatio"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10737418240")]
        public long DiskSpaceBufferMaxAllowed {
            get {
                return ((long)(this["DiskSpaceBufferMaxAllowed"]));
            }
            set {
                this["DiskSpaceBufferMaxAllowed"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1073741824")]
        public long DiskSpaceBufferLowestAcceptableFreeSpace {
            get {
                return ((long)(this["DiskSpaceBufferLowestAcceptableFreeSpace"]));
            }
        }
    }
}
