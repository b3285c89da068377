/*
 * Holds five license counts as longs, all set by the constructor; only Acs4ToUniversalUpgrades can
 * be changed afterwards, through its public setter.
 */
namespace WindowsClientApi.Common.Licensing.Dtos
{
	using System.Runtime.Serialization;

	public class ContentDto
	{
		public ContentDto(long cores, long upgradedCores, long universals, long coreToUniversalUpgrades, long acs4ToUniversalUpgrades)
		{
			Cores = cores;
			UpgradedCores = upgradedCores;
			Universals = universals;
			CoreToUniversalUpgrades = coreToUniversalUpgrades;
			Acs4ToUniversalUpgrades = acs4ToUniversalUpgrades;
		}

		[DataMember]
		public long Cores { get; }

		[DataMember]
		public long UpgradedCores { get; }

		[DataMember]
		public long Universals { get; }

		[DataMember]
		public long CoreToUniversalUpgrades { get; }

		[DataMember]
		public long Acs4ToUniversalUpgrades { get; set; }
	}
}
