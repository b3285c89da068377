namespace CA.Core.RegistryUpgrade
{
    /// <summary>Brings registry settings written by an older version to the layout of this one.</summary>
    public interface IRegistryUpgradeService
    {
        void UpgradeServer();

        void UpgradeClientCurrentUser();

        void UpgradeClientLocalMachine();
    }
}
