/*
 * Reads GUID, integer and string values from read-only keys under HKEY_LOCAL_MACHINE. A missing or
 * unparsable value logs a warning and returns null, or an empty string for strings. All reads go
 * through ReadRegistry, which logs and swallows exceptions, so a read failure looks the same as a
 * missing value.
 */
using System;
using Telvonex.Vehicle.Data.Common;
using Microsoft.Win32;
using Microsoft.Extensions.Logging;

namespace Telvonex.Vehicle.Data.ComponentConfiguration;

public class RegistryService : IRegistryService
{
    private readonly ILogger logger;

    public RegistryService(ILogger<RegistryService> logger)
    {
        this.logger = logger;   
    }
    /// <summary>
    /// Looks in the protected key first and falls back to the default server key. The first value
    /// that parses as a Guid wins, so a malformed protected value does not block the fallback.
    /// </summary>
    public Guid? GetRegistryGuid(string keyName)
    {
        if (this.TryGetGuid(keyName, StringConstants.RegistryProtectedAddress, out Guid value))
        {
            return value;
        }
        else if (this.TryGetGuid(keyName, "Software\\Telvonex Communications\\TELVONEX Camera Station Server", out value))
        {
            return value;
        }
        this.logger.LogWarning($"{keyName} is missing in Windows Registry.");
        return null;
    }
    /// <summary>
    /// Parses the value's string form, so both DWORD and numeric string values work. Text such as
    /// 29200x is reported as missing, just like an absent value.
    /// </summary>
    public int? GetRegistryInt(string keyName)
    {
        var registryKeyValue = this.ReadRegistry(keyName);
        if (registryKeyValue != null && int.TryParse(registryKeyValue.ToString(), out int value))
        {
            return value;
        }
        this.logger.LogWarning($"{keyName} is missing in Windows Registry.");
        return null;
    }
    /// <summary>
    /// Any value type is converted with ToString, and a missing value becomes an empty string, not
    /// null.
    /// </summary>
    public string GetRegistryString(string keyName)
    {
        var registryKeyValue = this.ReadRegistry(keyName);
        if (registryKeyValue != null)
        {
            return registryKeyValue.ToString();
        }
        this.logger.LogWarning($"{keyName} is missing in Windows Registry.");
        return string.Empty;
    }
    private bool TryGetGuid(string keyName, string baseAddress, out Guid value)
    {
        // The out parameter must be assigned on every path, and Guid.TryParse also sets it to
        // Empty when parsing fails.
        value = Guid.Empty;

        var registryValue = this.ReadRegistry(keyName, baseAddress);
        if (registryValue != null && Guid.TryParse(registryValue.ToString(), out value))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Defaults to the server key path. A missing key yields null through the null-conditional
    /// call, and the key handle is disposed after the read.
    /// </summary>
    private object? ReadRegistry(string keyName, string baseAddress = "Software\\Telvonex Communications\\TELVONEX Camera Station Server")
    {
        try
        {
            using RegistryKey? componentKey = Registry.LocalMachine.OpenSubKey(baseAddress, writable: false);
            return componentKey?.GetValue(keyName);
        }
        catch (Exception ex)
        {
            this.logger.LogError(ex, $"ReadRegistry failed for key: {keyName}.");
            return null;
        }
    }
}
