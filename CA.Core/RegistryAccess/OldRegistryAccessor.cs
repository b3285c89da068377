using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace CA.Core.RegistryAccess
{
    /// <summary>
    /// Values of one open registry key (the older accessor). A key that was not found (null) reads as no values;
    /// writing to it throws. Writes open the key again with write access. Integers are DWORDs,
    /// booleans DWORD 0/1, other values strings. Disposing closes the key.
    /// </summary>
    public sealed class OldRegistryAccessor : IDisposable
    {
        private RegistryKey key;

        public OldRegistryAccessor(RegistryKey key, bool loadRedistributionKeys)
        {
            this.key = key;
            LoadRedistributionKeys = loadRedistributionKeys;
        }

        public bool LoadRedistributionKeys { get; }

        public string GetString(string name)
        {
            var value = key?.GetValue(name);
            return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public int? GetInteger(string name)
        {
            var value = key?.GetValue(name);
            switch (value)
            {
                case null:
                    return null;
                case int integer:
                    return integer;
                case string text when int.TryParse(text, out var parsed):
                    return parsed;
                default:
                    throw new InvalidRegistryValueException($"The value of {name} is not an integer");
            }
        }

        public bool? GetBoolean(string name)
        {
            var value = GetInteger(name);
            switch (value)
            {
                case null:
                    return null;
                case 0:
                    return false;
                case 1:
                    return true;
                default:
                    throw new InvalidRegistryValueException($"The value of {name} is {value}. A boolean value only supports 0 or 1");
            }
        }

        public void Set(string name, string value)
        {
            WritableKey().SetValue(name, value ?? string.Empty, RegistryValueKind.String);
        }

        public void Set(string name, int value)
        {
            WritableKey().SetValue(name, value, RegistryValueKind.DWord);
        }

        public void Set(string name, bool value)
        {
            Set(name, value ? 1 : 0);
        }

        public void DeleteValue(string name)
        {
            WritableKey().DeleteValue(name, false);
        }

        public IDictionary<string, object> GetAllSubValues()
        {
            if (key == null)
                return new Dictionary<string, object>();

            return key.GetValueNames().ToDictionary(name => name, name => key.GetValue(name));
        }

        /// <summary>Deletes the key with everything below it.</summary>
        public void DeleteRootKey()
        {
            if (key == null)
                return;

            var name = key.Name;
            var view = key.View;
            var separator = name.IndexOf('\\');
            key.Dispose();
            key = null;
            using (var baseKey = RegistryKey.OpenBaseKey(HiveOf(name.Substring(0, separator)), view))
            {
                baseKey.DeleteSubKeyTree(name.Substring(separator + 1), false);
            }
        }

        public void Dispose()
        {
            key?.Dispose();
            key = null;
        }

        /// <summary>The key opened again with write access (it may have been opened read-only).</summary>
        private RegistryKey WritableKey()
        {
            if (key == null)
                throw new RegistryAccessException("The registry key does not exist");

            var name = key.Name;
            var separator = name.IndexOf('\\');
            var view = key.View;
            // Closed before the path is opened again: Mono's registry drops the path's handler with the last
            // key closed, and a key opened before that would be left on a dropped handler.
            key.Dispose();
            using (var baseKey = RegistryKey.OpenBaseKey(HiveOf(name.Substring(0, separator)), view))
            {
                key = baseKey.OpenSubKey(name.Substring(separator + 1), true);
            }

            return key;
        }

        private static RegistryHive HiveOf(string hiveName)
        {
            switch (hiveName)
            {
                case "HKEY_LOCAL_MACHINE": return RegistryHive.LocalMachine;
                case "HKEY_CURRENT_USER": return RegistryHive.CurrentUser;
                case "HKEY_CLASSES_ROOT": return RegistryHive.ClassesRoot;
                case "HKEY_USERS": return RegistryHive.Users;
                default: return RegistryHive.CurrentConfig;
            }
        }
    }
}
