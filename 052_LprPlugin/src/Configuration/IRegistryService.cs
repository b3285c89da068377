/*
 * Declares typed reads of named registry values, giving null when absent.
 */
using System;

namespace Lpr.Plugin.Configuration
{
    public interface IRegistryService
    {
        Guid? GetRegistryGuid(string keyName);
        string GetRegistryString(string keyName);
        int? GetRegistryInt(string keyName);
    }
}
