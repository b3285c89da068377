namespace AcsServiceControl.Properties {
    // Written in the form of the StronglyTypedResourceBuilder output (the part's Properties folder was missing):
    // the members the part reads. Strings come from Resources.resx; the tray icons were not in the tree, so the
    // icon members give null until Resources.resx holds them.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("AcsServiceControl.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Database backups are kept in this folder; leave a field empty to use the server's default.
        /// </summary>
        internal static string GeneralTab_BackupNote {
            get {
                return ResourceManager.GetString("GeneralTab_BackupNote", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Save
        /// </summary>
        internal static string ServiceControlDialog_Save {
            get {
                return ResourceManager.GetString("ServiceControlDialog_Save", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to VANTA Camera Station Pro Service Control is already running.
        /// </summary>
        internal static string StartupError_AlreadyRunning_Pro {
            get {
                return ResourceManager.GetString("StartupError_AlreadyRunning_Pro", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to VANTA Camera Station Pro Server: running
        /// </summary>
        internal static string ToolTip_Running_Pro {
            get {
                return ResourceManager.GetString("ToolTip_Running_Pro", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to VANTA Camera Station Pro Server: starting
        /// </summary>
        internal static string ToolTip_Starting_Pro {
            get {
                return ResourceManager.GetString("ToolTip_Starting_Pro", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to VANTA Camera Station Pro Server: stopped
        /// </summary>
        internal static string ToolTip_Stopped_Pro {
            get {
                return ResourceManager.GetString("ToolTip_Stopped_Pro", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to VANTA Camera Station Pro Server: stopping
        /// </summary>
        internal static string ToolTip_Stopping_Pro {
            get {
                return ResourceManager.GetString("ToolTip_Stopping_Pro", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon ServiceChangeState {
            get {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("ServiceChangeState", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon ServiceControl {
            get {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("ServiceControl", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon ServiceMaintenance01 {
            get {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("ServiceMaintenance01", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon ServiceMaintenance02 {
            get {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("ServiceMaintenance02", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon ServiceMaintenance03 {
            get {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("ServiceMaintenance03", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon ServiceMaintenance04 {
            get {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("ServiceMaintenance04", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon ServiceNoState {
            get {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("ServiceNoState", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon ServiceRunning {
            get {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("ServiceRunning", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon ServiceStopped {
            get {
                return (global::System.Drawing.Icon)ResourceManager.GetObject("ServiceStopped", resourceCulture);
            }
        }
    }
}
