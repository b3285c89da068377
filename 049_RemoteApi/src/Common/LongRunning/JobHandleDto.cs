/*
 * Identifies a job by its root Guid.
 */
namespace WindowsClientApi.Common.LongRunning
{
	using System.Runtime.Serialization;

	/// <summary>
	/// These known types let derived client and upgrade handles serialize where a JobHandleDto is
	/// declared.
	/// </summary>
	[DataContract]
	[KnownType(typeof(ClientJobHandleDto))]
	[KnownType(typeof(WindowsClientApi.DeviceHandling.UpgradeFirmware.UpgradeJobHandleDto))]
	public class JobHandleDto : Dto
	{
		[DataMember]
		public System.Guid RootJobHandle { get; private set; }

		public JobHandleDto(System.Guid rootJobHandle)
		{
			RootJobHandle = rootJobHandle;
		}
	}
}
