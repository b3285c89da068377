/*
 * Records which license ids a need covers, when it was created and how much time has accumulated;
 * AccumulatedTimeSpan and IsNonLicensable stay settable after construction.
 */
namespace WindowsClientApi.Common.Licensing.Dtos
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	public class LicenseNeedDto : Dto
	{
		public LicenseNeedDto(IReadOnlyCollection<string> licenseIds, DateTime creationTimestamp, TimeSpan accumulatedTimeSpan)
		{
			CreationTimestamp = creationTimestamp;
			AccumulatedTimeSpan = accumulatedTimeSpan;
			// The collection reference is stored as given; null is not rejected.
			LicenseIds = licenseIds;
		}

		[DataMember]
		public DateTime CreationTimestamp { get; private set; }

		[DataMember]
		public TimeSpan AccumulatedTimeSpan { get; set; }

		[DataMember]
		public IReadOnlyCollection<string> LicenseIds { get; private set; }
	
		// A device that needs no licence.
		[DataMember]
		public bool IsNonLicensable { get; set; }
	}
}
