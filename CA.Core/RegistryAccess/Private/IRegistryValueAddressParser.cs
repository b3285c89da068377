namespace CA.Core.RegistryAccess.Private
{
    public interface IRegistryValueAddressParser
    {
        RegistryValueAddress Parse(string registryPath, string valueName);
        string Combine(string firstFragment, string secondFragment);
    }
}
