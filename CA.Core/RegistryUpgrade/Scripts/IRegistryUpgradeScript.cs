namespace CA.Core.RegistryUpgrade.Scripts
{
    /// <summary>Moves registry settings from one layout version to the next.</summary>
    public interface IRegistryUpgradeScript
    {
        int FromVersion { get; }

        int ToVersion { get; }

        void Upgrade();
    }
}
