using CA.Core.RegistryAccess;
using Telvonex.Core.Logging;

namespace CA.Core.RegistryUpgrade
{
    /// <summary>
    /// Copies every value of the source key into the target key and then deletes the source key
    /// (the same job as 026_SetupActions' RegistryViewMigrator, for the configuration libraries).
    /// </summary>
    public class RegistryViewMigrator : IRegistryViewMigrator
    {
        private readonly IRegistryAccessor source;
        private readonly IRegistryAccessor target;

        public RegistryViewMigrator(IRegistryAccessor source, IRegistryAccessor target)
        {
            this.source = source;
            this.target = target;
        }

        public void Migrate()
        {
            var values = source.GetAllSubValues();

            target.Set(values);
            source.DeleteRootKey();

            Log.Debug("Migrated path successfully.");
        }
    }
}
