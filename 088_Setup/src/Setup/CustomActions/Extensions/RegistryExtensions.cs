using System;
using Microsoft.Win32;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.Extensions
{
    /// <summary>
    /// Registry work of the custom actions, in the 64-bit view, each step written to the installer log. The
    /// methods without a hive work on HKEY_LOCAL_MACHINE; the Try/Delete forms report failure by their result.
    /// </summary>
    public static class RegistryExtensions
    {
        public static string GetRegistryKeyValue(this Session session, string keyPath, string valueName)
        {
            return Convert.ToString(session.GetRegistryValue(keyPath, valueName), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The value, or null when the key or the value is missing.</summary>
        public static object GetRegistryValue(this Session session, string keyPath, string valueName, RegistryHive hive = RegistryHive.LocalMachine)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
            using (var key = baseKey.OpenSubKey(keyPath))
            {
                var value = key?.GetValue(valueName);
                session.Log($"Registry value '{valueName}' of '{hive}\\{keyPath}': '{value}'");
                return value;
            }
        }

        public static bool TryGetRegistryStringValueAtLevel(this Session session, string keyPath, string valueName, out string value, RegistryHive hive)
        {
            value = null;
            try
            {
                value = session.GetRegistryValue(keyPath, valueName, hive) as string;
                return value != null;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                session.Log($"Failed to read registry value '{valueName}' of '{hive}\\{keyPath}': {e.Message}");
                return false;
            }
        }

        public static void WriteKeyToRegistry(this Session session, string keyPath, string subKeyName)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (baseKey.CreateSubKey(keyPath + "\\" + subKeyName))
            {
                session.Log($"Created registry key '{keyPath}\\{subKeyName}'");
            }
        }

        public static void WriteValueToRegistry(this Session session, string keyPath, string valueName, object value, RegistryValueKind valueKind)
        {
            session.TryWriteRegistryValueAtLevel(keyPath, valueName, value, RegistryHive.LocalMachine, valueKind);
        }

        public static bool TryWriteRegistryValueAtLevel(this Session session, string keyPath, string valueName, object value, RegistryHive hive, RegistryValueKind valueKind)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
                using (var key = baseKey.CreateSubKey(keyPath))
                {
                    key.SetValue(valueName, value, valueKind);
                }

                session.Log($"Wrote registry value '{valueName}' of '{hive}\\{keyPath}'");
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                session.Log($"Failed to write registry value '{valueName}' of '{hive}\\{keyPath}': {e.Message}");
                return false;
            }
        }

        /// <summary>A missing value counts as deleted.</summary>
        public static bool DeleteRegistryValue(this Session session, string keyPath, string valueName, RegistryHive hive)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
                using (var key = baseKey.OpenSubKey(keyPath, true))
                {
                    key?.DeleteValue(valueName, false);
                }

                session.Log($"Deleted registry value '{valueName}' of '{hive}\\{keyPath}'");
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                session.Log($"Failed to delete registry value '{valueName}' of '{hive}\\{keyPath}': {e.Message}");
                return false;
            }
        }

        public static void DeleteRegistryKey(this Session session, string keyPath, string subKeyName)
        {
            session.DeleteRegistryKeyAtLevel(keyPath + "\\" + subKeyName, RegistryHive.LocalMachine);
        }

        /// <summary>Deletes the key with its sub-keys; a missing key counts as deleted.</summary>
        public static bool DeleteRegistryKeyAtLevel(this Session session, string keyPath, RegistryHive hive)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
                {
                    baseKey.DeleteSubKeyTree(keyPath, false);
                }

                session.Log($"Deleted registry key '{hive}\\{keyPath}'");
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                session.Log($"Failed to delete registry key '{hive}\\{keyPath}': {e.Message}");
                return false;
            }
        }
    }
}
