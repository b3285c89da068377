/*
 * Reads one value from the 64-bit Windows registry view as a string and returns null when the key
 * or value is missing or a non-fatal error occurs. RegistryLocation bundles hive, subkey path and
 * value name, and predefines two telemetry locations under one local-machine path.
 */
using Telvonex.Core.Logging;
using Microsoft.Win32;
using System;
using System.Globalization;
using System.Runtime.Versioning;

namespace DbConsole
{
    [SupportedOSPlatform("windows")]
    internal static class RegistryHelper
    {
        public static string GetRegistryStringValueOrDefault(RegistryLocation registryLocation)
        {
            try
            {
                // Requesting Registry64 explicitly means a 32-bit process reads the 64-bit view of
                // the registry.
                using var registryHive = RegistryKey.OpenBaseKey(registryLocation.RegistryHive, RegistryView.Registry64);
                using var key = registryHive.OpenSubKey(registryLocation.RegistryPath);
                // A missing subkey gives a null key, and the null-conditional then yields null
                // instead of throwing.
                var value = key?.GetValue(registryLocation.ValueName);
                // Non-string values are converted with invariant culture; a DWORD of 1 becomes
                // "1".
                return value != null
                    ? Convert.ToString(value, CultureInfo.InvariantCulture)
                    : null;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // The failure is logged as a warning and swallowed, so execution falls through to
                // return null.
                Log.Warn($"Unable to access registry path '{registryLocation.RegistryPath}', value {registryLocation.ValueName} " +
                                   $"exception: {ex}");
            }

            return null;
        }
    }

    [SupportedOSPlatform("windows")]
    public record RegistryLocation(Microsoft.Win32.RegistryHive RegistryHive, string RegistryPath, string ValueName)
    {
        /// <summary>
        /// Both predefined locations use this path and differ only in value name.
        /// </summary>
        private const string AcsServerRegistryPath = @"SOFTWARE\Telvonex Communications\PribeVo Server";

        public static readonly RegistryLocation UserId = new(
            Microsoft.Win32.RegistryHive.LocalMachine,
            AcsServerRegistryPath,
            "Telemetry.UserId");

        public static readonly RegistryLocation MayShareAnonymousData = new(
        Microsoft.Win32.RegistryHive.LocalMachine,
            AcsServerRegistryPath,
            "Telemetry.MayShareAnonymousData");
    }
}
