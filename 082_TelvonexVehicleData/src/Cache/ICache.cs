namespace Telvonex.Vehicle.Data.Cache;

/// <summary>
/// Implemented by services that keep cached data which callers can drop.
/// </summary>
public interface ICache
{
    /// <summary>
    /// Clears the cache of the object.
    /// </summary>
    void ClearCache();
}
