/*
 * Reads and writes debug-logging settings for a DirectShow source filter under a writable HKLM
 * registry key. Each property opens the key anew through SrcFilterRegistryKey and disposes it
 * after one read or write. When the key cannot be opened, getters fall back to null or 0. The
 * default log path is built from the running executable's company and product version info.
 */
using Telvonex.Core.Logging;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

using IOException = System.IO.IOException;

namespace SetupActions
{
    public static class DirectShowDebugSettings
    {
        private static readonly string SrcFilterKey = @"SOFTWARE\Microsoft\DirectShow\Debug\TelvonexAcsSrcFilter.ax";
        /// <summary>
        /// Read once, when the type is first initialized, from the executable of the current
        /// process.
        /// </summary>
        private static readonly FileVersionInfo FileInfo = FileVersionInfo.GetVersionInfo(Environment.ProcessPath);

        /// <summary>
        /// Gets or sets location for shared DirectShow ACS log file, sets to empty string to clear. 
        /// </summary>
        public static string LogPath
        {
            get
            {
                using var registryKey = SrcFilterRegistryKey;
                // A missing LogToFile value yields AllUsersRegPath, while an unopenable key or a
                // stored non-string value yields null.
                return registryKey?.GetValue("LogToFile", AllUsersRegPath) as string;
            }

            set
            {
                Log.Info("Set DirectShow log path to: {0}", value);
                using var registryKey = SrcFilterRegistryKey;
                // If the key cannot be opened, nothing is written, though the Info line above has
                // already been logged.
                registryKey?.SetValue("LogToFile", value, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Gets or sets tracing level. Zero for logging, positive for adding higher levels of scope logging
        /// </summary>
        public static int TraceLevel
        {
            get
            {
                using (var registryKey = SrcFilterRegistryKey)
                {
                    // A missing value and an unopenable key both give 0; the stored object is
                    // converted using invariant culture.
                    return registryKey != null ? Convert.ToInt32(registryKey.GetValue("TRACE", 0), CultureInfo.InvariantCulture) : 0;
                }
            }

            set
            {
                Log.Info("Set DirectShow log trace level to: {0}", value);
                using var registryKey = SrcFilterRegistryKey;
                registryKey?.SetValue("TRACE", value, RegistryValueKind.DWord);
            }
        }

        public static string AllUsersRegPath
        {
            get
            {
                string source = Path.Combine(FileInfo.CompanyName, FileInfo.ProductName);
                source = Path.Combine(source, "ClientSourceFilter.log");
                // Example: company A and product B give
                // CommonApplicationData\A\B\ClientSourceFilter.log.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), source);
            }
        }

        private static RegistryKey SrcFilterRegistryKey
        {
            get
            {
                try
                {
                    // Opened writable so the setters can use it; this returns null when the subkey
                    // does not exist, and the caller owns and disposes the result.
                    return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SrcFilterKey, true);
                }
                catch (System.Security.SecurityException ex)
                {
                    Log.Error("Security exception error when accessing registry {0}", ex);
                }
                catch (IOException ex)
                {
                    Log.Error("IO exception error when accessing registry {0}", ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    Log.Error("Unauthorized access exception error when accessing registry {0}", ex);
                }

                // Reached only after one of the three caught exceptions has been logged.
                return null;
            }
        }
    }
}
