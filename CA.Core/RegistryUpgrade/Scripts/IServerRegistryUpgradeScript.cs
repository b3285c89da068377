namespace CA.Core.RegistryUpgrade.Scripts
{
    /// <summary>One step of the Server registry settings from FromVersion to ToVersion.</summary>
    public interface IServerRegistryUpgradeScript : IRegistryUpgradeScript
    {
    }
}
