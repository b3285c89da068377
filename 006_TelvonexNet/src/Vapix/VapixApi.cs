namespace Telvonex.Net.Vapix
{
    using System;
    using System.Globalization;
    using System.Net.Configuration;
    using System.Reflection;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Common stuff for VapixApi, mostly versions and constants
    /// </summary>
    public static class VapixApi
    {
        // The default user/password of Telvonex
        public static readonly string DefaultAdminUser = "root";
        public static readonly string DefaultPassword = "pass";

        // Camera parameter, added to all request, defaults is 1
        public static readonly string Camera = "camera";

        // PTZ constants
        public static readonly string PtzCgiPath = "telvonex-cgi/com/ptz.cgi";
        public static readonly string PtzConfigCgiPath = "telvonex-cgi/com/ptzconfig.cgi";
        public static readonly string PtzMove = "move";
        public static readonly string PtzCenter = "center";
        public static readonly string PtzRZoom = "rzoom";
        public static readonly string PtzPan = "pan";
        public static readonly string PtzTilt = "tilt";
        public static readonly string PtzRFocus = "rfocus";
        public static readonly string PtzAutofocus = "autofocus";
        public static readonly string PtzContinuousPantTilt = "continuouspantiltmove";
        public static readonly string PtzContinuousTraverse = "continuoustraverse";
        public static readonly string PtzAuxiliary = "auxiliary";
        public static readonly string PtzContinuousZoom = "continuouszoommove";
        public static readonly string PtzContinuousFocus = "continuousfocusmove";
        public static readonly string PtzZoomToArea = "areazoom";
        public static readonly string PtzGotoServerPresetName = "gotoserverpresetname";
        public static readonly string PtzImageWidth = "imagewidth";
        public static readonly string PtzImageHeight = "imageheight";
        public static readonly string PtzSetServerPresetName = "setserverpresetname";
        public static readonly string PtzRemoveServerPresetName = "removeserverpresetname";

        /// <summary>
        /// Matches one "name=value" line ending in CRLF, with an optional "root." prefix. The value
        /// may be empty.
        /// </summary>
        public const string PtzPresetRegResponsePattern = @"^(root\.)?(?<param>[^=]*)=(?<value>.*[^\r\n])?\r\n";
        /// <summary>
        /// The same pattern for responses whose lines end with a bare LF.
        /// </summary>
        public const string AlternativePtzPresetRegResponsePattern = @"^(root\.)?(?<param>[^=]*)=(?<value>.*[^\n])?\n";

        /// <summary>
        /// Uses reflection on internal framework types to switch on lenient HTTP header parsing for
        /// the whole process. It returns false and logs if any internal member cannot be found,
        /// which depends on the framework build.
        /// </summary>
        public static bool SetAllowUnsafeHeaderParsing20()
        {
            //Get the assembly object for the System.Net.Configuration.SettingsSexctionInternal class.
            Assembly aNetAssembly = Assembly.GetAssembly(typeof(SettingsSection));
            if (aNetAssembly != null)
            {
                //Use the assembly in order to get the SettingsSextionInternal class.
                Type aSettingssectionType = aNetAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
                if (aSettingssectionType != null)
                {
                    //Use the internal static property to get an instance of the internal settings class.
                    //Ff the static instance isn't created already it will be created.
                    object anInstance = aSettingssectionType.InvokeMember(
                        "Section",
                        BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null, null, new object[] { }, CultureInfo.InvariantCulture);
                    if (anInstance != null)
                    {
                        //Locate the private bool field that tells the framework is unsafe header parsing should be allowed or not
                        FieldInfo aUseUnsafeHeaderParsingField = aSettingssectionType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (aUseUnsafeHeaderParsingField != null)
                        {
                            // This field is changed on a shared instance, so it affects every
                            // HttpWebRequest in the AppDomain.
                            aUseUnsafeHeaderParsingField.SetValue(anInstance, true);
                            return true;
                        }
                    }
                }
            }

            Log.Debug("SetAllowUnsafeHeaderParsing20 failed to locate setting.");
            return false;
        }

        /// <summary>
        /// Null throws. An empty password or one longer than maxPasswordLength is simply invalid.
        /// </summary>
        public static bool IsValidPassword(string password, int maxPasswordLength)
        {
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            if (password.Length < 1 || password.Length > maxPasswordLength)
            {
                return false;
            }

            foreach (var c in password)
            {
                // Only printable ASCII from space (0x20) to '~' (0x7E) is accepted, so control
                // characters and all non-ASCII characters are rejected.
                if (c < ' ' || c > '~')
                {
                    return false;
                }
            }

            return true;
        }
    }
}
