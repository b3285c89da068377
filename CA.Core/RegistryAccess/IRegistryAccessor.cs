using System.Collections.Generic;

namespace CA.Core.RegistryAccess
{
    /// <summary>Reads and writes values below one registry key; value addresses are relative paths with the value name last.</summary>
    public interface IRegistryAccessor
    {
        string GetString(string valueAddress);
        string GetString(string valueAddress, string defaultValue);
        int? GetInteger(string valueAddress);
        int GetInteger(string valueAddress, int defaultValue);
        bool? GetBoolean(string valueAddress);
        bool GetBoolean(string valueAddress, bool defaultValue);
        void Set(string valueAddress, string value);
        void SetProtected(string valueAddress, string value);
        void Set(string valueAddress, int value);
        void Set(string valueAddress, bool value);
        IDictionary<string, object> GetAllSubValues();
        void Set(IDictionary<string, object> values);
        bool SubKeyExists(string subKeyPath);
        void RenameSubKey(string subKeyName, string newSubKeyName);
        void DeleteRootKey();
        void DeleteValue(string valueAddress);
        bool IsEmpty();
    }
}
