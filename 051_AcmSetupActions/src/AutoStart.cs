using System;
using System.Diagnostics;
using System.Globalization;
using Telvonex.Core.Logging;
using Microsoft.Win32;

namespace AcmSetupActions
{
    #region AutoStart

    /// <summary>
    /// Class for handling Add, Remove and whether the Acm should Auto Start
    /// </summary>
    internal static class AutoStart
    {
        /// <summary>
        /// Scope arguments are compared with ordinal, case-sensitive Equals, so only these exact
        /// spellings select a Run key.
        /// </summary>
        private static readonly string UserScope = "USER";
        private static readonly string MachineScope = "MACHINE";

        /// <summary>
        /// CreateSubKey opens each level, creating it if absent, and returns it writable. Callers
        /// dispose only the final Run key.
        /// </summary>
        private static RegistryKey UserAutoRunKey
        {
            get
            {
                return
                    Registry.CurrentUser.CreateSubKey("SOFTWARE")
                        .CreateSubKey("Microsoft")
                        .CreateSubKey("Windows")
                        .CreateSubKey("CurrentVersion")
                        .CreateSubKey("Run");
            }
        }

        /// <summary>
        /// Writing under HKEY_LOCAL_MACHINE needs administrative rights.
        /// </summary>
        private static RegistryKey MachineAutoRunKey
        {
            get
            {
                return
                    Registry.LocalMachine.CreateSubKey("SOFTWARE")
                        .CreateSubKey("Microsoft")
                        .CreateSubKey("Windows")
                        .CreateSubKey("CurrentVersion")
                        .CreateSubKey("Run");
            }
        }

        /// <summary>
        /// Sets that the application should start automatically when logging on or when starting Windows
        /// </summary>
        /// <param name="filePath">Path to application</param>
        /// <param name="scope">Specifies if the option should be active for the current user or for all users</param>
        internal static int Add(string filePath, string scope)
        {
            if (scope.Equals(UserScope))
            {
                return Add(filePath, true);
            }

            if (scope.Equals(MachineScope))
            {
                return Add(filePath, false);
            }

            // Any other scope, including different casing, yields exit code 1 without touching the
            // registry.
            Log.Error("Add - Invalid scope: {0}", scope);

            return 1;
        }

        /// <summary>
        /// Removes application from startup
        /// </summary>
        /// <param name="filePath">Path to application</param>
        /// <param name="scope">Specifies if the option should be unregistered for the current user or for all users</param>
        internal static int Remove(string filePath, string scope)
        {
            if (scope.Equals(UserScope))
            {
                return Remove(filePath, true);
            }

            if (scope.Equals(MachineScope))
            {
                return Remove(filePath, false);
            }

            Log.Error("Remove - Invalid scope: {0}", scope);

            return 1;
        }

        private static int Add(string filePath, bool userScope)
        {
            using (var key = userScope ? UserAutoRunKey : MachineAutoRunKey)
            {
                // The value name comes from the file's version resource, so Add and Remove must
                // read the same FileDescription. The file must still exist when removing.
                FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(filePath);

                // Quoting keeps a path with spaces, e.g. C:\Program Files\x.exe, as a single
                // command.
                key.SetValue(fileVersion.FileDescription, string.Format(CultureInfo.CurrentCulture, "\"{0}\"", filePath));
            }

            return 0;
        }

        private static int Remove(string filePath, bool userScope)
        {
            using (var key = userScope ? UserAutoRunKey : MachineAutoRunKey)
            {
                FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(filePath);
                // Passing false means a missing value is not an error.
                key.DeleteValue(fileVersion.FileDescription, false);
            }

            return 0;
        }
    }

    #endregion
}
