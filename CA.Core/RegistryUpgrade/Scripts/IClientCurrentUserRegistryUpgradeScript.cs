namespace CA.Core.RegistryUpgrade.Scripts
{
    /// <summary>One step of the ClientCurrentUser registry settings from FromVersion to ToVersion.</summary>
    public interface IClientCurrentUserRegistryUpgradeScript : IRegistryUpgradeScript
    {
    }
}
