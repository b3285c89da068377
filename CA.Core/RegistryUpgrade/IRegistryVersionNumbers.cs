namespace CA.Core.RegistryUpgrade
{
    /// <summary>The layout version each registry settings store is upgraded to.</summary>
    public interface IRegistryVersionNumbers
    {
        int ServerVersion { get; }

        int ClientCurrentUserVersion { get; }

        int ClientLocalMachineVersion { get; }
    }
}
