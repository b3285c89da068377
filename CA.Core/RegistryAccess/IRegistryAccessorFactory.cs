using Microsoft.Win32;

namespace CA.Core.RegistryAccess
{
    /// <summary>Makes registry accessors for a hive, view and base path.</summary>
    public interface IRegistryAccessorFactory
    {
        IRegistryAccessor Create(RegistryHive hive, RegistryView registryView, string basePath);
        IRegistryAccessor CreateLocal64(string path);
        IRegistryAccessor CreateLocal32(string path);
        IRegistryAccessor CreateLocal(string path);
        IRegistryAccessor CreateCurrentUser64(string path);
        IRegistryAccessor CreateCurrentUser32(string path);
        IRegistryAccessor CreateCurrentUser(string path);
    }
}
