/*
 * Pairs a set of license ids with a settable IsNonLicensable flag; the ids are fixed after
 * construction.
 */
namespace WindowsClientApi.Common.Licensing.Dtos
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	public class LicenseUnitDto
	{
		public LicenseUnitDto(IReadOnlyCollection<string> licenseIds)
		{
			LicenseIds = licenseIds;
		}

		[DataMember]
		public IReadOnlyCollection<string> LicenseIds { get; private set; }
	
		// A device that needs no licence.
		[DataMember]
		public bool IsNonLicensable { get; set; }
	}
}
