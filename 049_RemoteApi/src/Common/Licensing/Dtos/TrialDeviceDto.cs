/*
 * Describes a device on trial by its identifiers, its creation time and its accumulated time; only
 * IsNonLicensable can change after construction.
 */
namespace WindowsClientApi.Common.Licensing.Dtos
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	public class TrialDeviceDto : Dto
	{
		public TrialDeviceDto(IReadOnlyCollection<string> deviceIdentifiers, DateTime creationTimestamp, TimeSpan accumulatedTimestamp)
		{
			DeviceIdentifiers = deviceIdentifiers;
			CreationTimestamp = creationTimestamp;
			AccumulatedTimestamp = accumulatedTimestamp;
		}

		[DataMember]
		public IReadOnlyCollection<string> DeviceIdentifiers { get; private set; }

		[DataMember]
		public DateTime CreationTimestamp { get; private set; }

		/// <summary>
		/// Despite its name, AccumulatedTimestamp is a TimeSpan, a duration, not a point in time.
		/// </summary>
		[DataMember]
		public TimeSpan AccumulatedTimestamp { get; private set; }
	
		// A device that needs no licence.
		[DataMember]
		public bool IsNonLicensable { get; set; }
	}
}
