namespace CA.Core.ApplicationSettings
{
    /// <summary>Default values of device discovery; registered as settings, no member is read through it.</summary>
    public interface IDiscoveryDefaultValues
    {
    }
}
