/*
 * Stores each registry data type's version number as an integer in the registry. It uses one local
 * accessor and a path chosen per VersionNumberType from the known registry paths.
 */
using System.Collections.Generic;
using AcsConfig.RegistryAccess;
using CA.Core.RegistryAccess;

namespace SetupActions
{
	public class VersionNumberStorage : IVersionNumberStorage
	{
		public VersionNumberStorage(IRegistryAccessorFactory registryAccessorFactory, AcsKnownRegistryPaths knownRegistryPaths)
		{
			localMachineRegistry = registryAccessorFactory.CreateLocal(string.Empty);
			// Only the two enum members are mapped, so any other VersionNumberType value makes
			// both lookups below throw KeyNotFoundException.
			pathLookupTable = new Dictionary<VersionNumberType, string>
			{
				{ VersionNumberType.ServerRegistry, knownRegistryPaths.ServerVersionPath },
				{ VersionNumberType.ClientRegistry, knownRegistryPaths.ClientVersionPath },
			};
		}

		/// <summary>
		/// The defaultValue is passed unchanged to GetInteger. UpgradeManager calls this with 1,
		/// the lowest version that has steps.
		/// </summary>
		public int GetVersion(VersionNumberType versionNumberType, int defaultValue)
		{
			var path = pathLookupTable[versionNumberType];
			return localMachineRegistry.GetInteger(path, defaultValue);
		}

		/// <summary>
		/// Writes the new number at the same path that GetVersion reads. UpgradeManager calls this
		/// only after every step has run without throwing.
		/// </summary>
		public void SetVersion(int versionNumber, VersionNumberType versionNumberType)
		{
			var path = pathLookupTable[versionNumberType];
			localMachineRegistry.Set(path, versionNumber);
		}

		private readonly IDictionary<VersionNumberType, string> pathLookupTable;
		private readonly IRegistryAccessor localMachineRegistry;
	}
}
