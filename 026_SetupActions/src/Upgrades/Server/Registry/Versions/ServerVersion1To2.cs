/*
 * Server upgrade step from version 1 to 2. On a 64-bit OS it first moves the older server key's
 * values from the 32-bit accessor to the 64-bit accessor, using the same view migrator as the
 * client step. Then, on any OS, it opens a local accessor on that key and deletes eight named
 * values. These include the upgrade and backup flags and the version and progress values.
 */
using CA.Core.RegistryAccess;
using SetupActions.Upgrades.RegistryMigration32To64;

namespace SetupActions.Upgrades.Server.Registry.Versions
{
	public class ServerVersion1To2 : VersionBase
	{
		/// <summary>
		/// The names are internal, so other code in the same assembly can refer to the same value
		/// names.
		/// </summary>
		internal static readonly string UseTradeshowProfilesName = "UseTradeshowProfiles";
		internal static readonly string IsUpgradingValueName = "IsUpgrading";
		internal static readonly string IsBackingUpValueName = "IsBackingUp";
		internal static readonly string FromVersionValueName = "FromVersion";
		internal static readonly string ToVersionValueName = "ToVersion";
		internal static readonly string CurrentVersionValueName = "CurrentVersion";
		internal static readonly string ProgressPercentValueName = "ProgressPercent";
		internal static readonly string NextProgressPercentValueName = "NextProgressPercent";

		private static readonly string Acs3ServerBasePath = "Software\\Telvonex Communications\\PribeVo Server 3";

		private readonly IRegistryViewMigratorFactory viewMigratorFactory;
		private readonly IRegistryAccessorFactory registryAccessorFactory;
		private readonly bool is64BitOS;

		public ServerVersion1To2(IRegistryViewMigratorFactory viewMigratorFactory, IRegistryAccessorFactory registryAccessorFactory, bool is64BitOS)
		{
			this.viewMigratorFactory = viewMigratorFactory;
			this.registryAccessorFactory = registryAccessorFactory;
			this.is64BitOS = is64BitOS;
		}

		public override void Upgrade(int fromVersion, int nextVersion, int currentVersion)
		{
			// Only this migration depends on the OS; the deletions below run in both cases.
			if (is64BitOS)
			{
				var registry32 = registryAccessorFactory.CreateLocal32(Acs3ServerBasePath);
				var registry64 = registryAccessorFactory.CreateLocal64(Acs3ServerBasePath);

				var viewMigrator = viewMigratorFactory.Create(registry32, registry64);
				viewMigrator.Migrate();
			}

			// Each of the eight names is passed to DeleteValue in turn, on one accessor created
			// after the migration has finished.
			var registryAccessor = registryAccessorFactory.CreateLocal(Acs3ServerBasePath);

			registryAccessor.DeleteValue(UseTradeshowProfilesName);
			registryAccessor.DeleteValue(IsUpgradingValueName);
			registryAccessor.DeleteValue(IsBackingUpValueName);
			registryAccessor.DeleteValue(FromVersionValueName);
			registryAccessor.DeleteValue(ToVersionValueName);

			registryAccessor.DeleteValue(CurrentVersionValueName);
			registryAccessor.DeleteValue(ProgressPercentValueName);
			registryAccessor.DeleteValue(NextProgressPercentValueName);
		}
	}
}
