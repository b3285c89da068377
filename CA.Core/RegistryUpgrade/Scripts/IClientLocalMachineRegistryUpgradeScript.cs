namespace CA.Core.RegistryUpgrade.Scripts
{
    /// <summary>One step of the ClientLocalMachine registry settings from FromVersion to ToVersion.</summary>
    public interface IClientLocalMachineRegistryUpgradeScript : IRegistryUpgradeScript
    {
    }
}
