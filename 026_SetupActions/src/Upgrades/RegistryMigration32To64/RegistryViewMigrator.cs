/*
 * Moves all values from the 32-bit accessor to the 64-bit accessor, then deletes the 32-bit root
 * key and logs at debug level.
 */
using Telvonex.Core.Logging;
using CA.Core.RegistryAccess;

namespace SetupActions.Upgrades.RegistryMigration32To64
{
	public class RegistryViewMigrator : IRegistryViewMigrator
	{
		private readonly IRegistryAccessor registry32;
		private readonly IRegistryAccessor registry64;

		public RegistryViewMigrator(IRegistryAccessor registry32, IRegistryAccessor registry64)
		{
			this.registry32 = registry32;
			this.registry64 = registry64;
		}

		public void Migrate()
		{
			var values = registry32.GetAllSubValues();

			registry64.Set(values);
			// The delete comes after Set, so if Set throws, the source key is left in place.
			registry32.DeleteRootKey();

			Log.Debug("Migrated path successfully.");
		}
	}
}
