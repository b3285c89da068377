using System;
using Microsoft.Win32;

namespace CA.Core.RegistryAccess.Private
{
    public interface IRegistryKeyWrapper : IDisposable
    {
        object GetValue(string keyName);
        RegistryValueKind GetValueKind(string keyName);
        string[] GetSubKeys();
        string[] GetValueNames();
        void SetValue(string keyName, object value, RegistryValueKind valueKind);
        void DeleteSubKeyTree(string subKeyName, bool throwOnMissingSubKey);
        void DeleteValue(string valueName, bool throwOnMissingSubKey);
        IRegistryKeyWrapper OpenSubKey(string name);
    }
}
