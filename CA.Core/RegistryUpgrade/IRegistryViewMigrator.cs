namespace CA.Core.RegistryUpgrade
{
    /// <summary>Moves registry values from one key (view or path) into another.</summary>
    public interface IRegistryViewMigrator
    {
        void Migrate();
    }
}
