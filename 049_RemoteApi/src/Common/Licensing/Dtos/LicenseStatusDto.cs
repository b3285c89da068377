/*
 * Gathers licensing state into one serializable snapshot: flags for reliability, full licensing,
 * NVR and upgrade state, the license mode, needed and added core and universal counts, and four
 * collections of licenses, licensed devices, trial devices and expired trial needs. Every value
 * comes in through the single constructor, and none has a public setter.
 */
namespace WindowsClientApi.Common.Licensing.Dtos
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract]
	public class LicenseStatusDto : Dto
	{
		public LicenseStatusDto(
			bool isReliable,
			bool isFullyLicensed,
			bool isNvr,
			bool isUpgraded,
			LicenseModeDto licenseMode,
			int numberOfCoreLicensedNeeded,
			int numberOfUniversalLicensesNeeded,
			int numberOfCoreLicensesAdded,
			int numberOfUniversalLicensesAdded,
			IReadOnlyCollection<LicenseDto> licenses,
			IReadOnlyCollection<LicenseUnitDto> licensedDevices,
			IReadOnlyCollection<TrialDeviceDto> trialDeviceDtos,
			IReadOnlyCollection<LicenseNeedDto> expiredTrialDeviceDtos)
		{
			IsReliable = isReliable;
			IsFullyLicensed = isFullyLicensed;
			IsNvr = isNvr;
			IsUpgraded = isUpgraded;
			LicenseMode = licenseMode;
			// The parameter is spelled numberOfCoreLicensedNeeded, but it maps to
			// NumberOfCoreLicensesNeeded.
			NumberOfCoreLicensesNeeded = numberOfCoreLicensedNeeded;
			NumberOfUniversalLicensesNeeded = numberOfUniversalLicensesNeeded;
			NumberOfCoreLicensesAdded = numberOfCoreLicensesAdded;
			NumberOfUniversalLicensesAdded = numberOfUniversalLicensesAdded;
			Licenses = licenses;
			LicensedDevices = licensedDevices;
			TrialDeviceDtos = trialDeviceDtos;
			ExpiredTrialDeviceDtos = expiredTrialDeviceDtos;
		}

		/// <summary>
		/// Unlike the other properties, which have private setters, IsReliable is getter-only, so
		/// it can be set only in the constructor.
		/// </summary>
		[DataMember]
		public bool IsReliable { get; }

		[DataMember]
		public bool IsFullyLicensed { get; private set; }

		[DataMember]
		public bool IsNvr { get; private set; }

		[DataMember]
		public bool IsUpgraded { get; private set; }

		[DataMember]
		public LicenseModeDto LicenseMode { get; private set; }

		[DataMember]
		public int NumberOfCoreLicensesNeeded { get; private set; }

		[DataMember]
		public int NumberOfUniversalLicensesNeeded { get; private set; }

		[DataMember]
		public int NumberOfCoreLicensesAdded { get; private set; }

		[DataMember]
		public int NumberOfUniversalLicensesAdded { get; private set; }

		[DataMember]
		public IReadOnlyCollection<LicenseDto> Licenses { get; private set; }

		[DataMember]
		public IReadOnlyCollection<LicenseUnitDto> LicensedDevices { get; private set; }

		[DataMember]
		public IReadOnlyCollection<TrialDeviceDto> TrialDeviceDtos { get; private set; }

		/// <summary>
		/// Expired trials are carried as LicenseNeedDto, not TrialDeviceDto, so they expose license
		/// ids and an accumulated time rather than device identifiers.
		/// </summary>
		[DataMember]
		public IReadOnlyCollection<LicenseNeedDto> ExpiredTrialDeviceDtos { get; private set; }
	}
}
