using System;
using System.IO;
using System.Reflection;
using System.Security;
using Microsoft.Win32;
using Telvonex.Core.Logging;

namespace Client.Configuration.Application.Settings.Private
{
    /// <summary>
    /// Starts the client at the user's log-on through the user's Run key in the registry: the value, named after
    /// the program, holds the quoted path of the running program; turning autostart off deletes it. A registry
    /// that can't be written reports false, so the caller keeps the setting as it was.
    /// </summary>
    internal class ClientSettings : IClientSettings
    {
        private const string RunSubKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public bool SetAcsAutoStart(bool value)
        {
            var programPath = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
            var valueName = Path.GetFileNameWithoutExtension(programPath);

            try
            {
                using (var runKey = Registry.CurrentUser.CreateSubKey(RunSubKey))
                {
                    if (value)
                    {
                        runKey.SetValue(valueName, "\"" + programPath + "\"", RegistryValueKind.String);
                    }
                    else
                    {
                        runKey.DeleteValue(valueName, false);
                    }
                }

                Log.Info("Autostart of {0} set to {1}", valueName, value);
                return true;
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is SecurityException || e is IOException)
            {
                Log.Warn("Could not set autostart of {0} to {1}: {2}", valueName, value, e.Message);
                return false;
            }
        }
    }
}
