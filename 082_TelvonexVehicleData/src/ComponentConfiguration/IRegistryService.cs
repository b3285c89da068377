namespace Telvonex.Vehicle.Data.ComponentConfiguration;

/// <summary>
/// Provides methods to retrieve values from specific registry keys.
/// </summary>
public interface IRegistryService
{
    /// <summary>
    /// Retrieves the registry Guid from the key name
    /// </summary>
    /// <param name="keyName">The key name.</param>
    Guid? GetRegistryGuid(string keyName);

    /// <summary>
    /// Retrieves the registry string from the key name
    /// </summary>
    /// <param name="keyName">Name of the key.</param>
    string GetRegistryString(string keyName);

    /// <summary>
    /// Retrieves the registry int from the key name
    /// </summary>
    /// <param name="keyName">Name of the key.</param>
    int? GetRegistryInt(string keyName);
}
