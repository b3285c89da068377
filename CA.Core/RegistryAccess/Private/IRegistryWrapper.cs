using Microsoft.Win32;

namespace CA.Core.RegistryAccess.Private
{
    public interface IRegistryWrapper
    {
        IRegistryKeyWrapper OpenRegistryKey(RegistryHive registryHive, RegistryView registryView, string keyName, bool writable = false);
        IRegistryKeyWrapper CreateRegistryKey(RegistryHive registryHive, RegistryView registryView, string keyName);
        IRegistryKeyWrapper CreateProtectedRegistryKey(RegistryHive registryHive, RegistryView registryView, string keyName);
    }
}
