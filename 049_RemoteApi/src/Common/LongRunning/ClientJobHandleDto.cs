/*
 * Extends a root job handle with a second Guid that identifies a client job; both are fixed at
 * construction.
 */
namespace WindowsClientApi.Common.LongRunning
{
	using System.Runtime.Serialization;

	[DataContract]
	public class ClientJobHandleDto : JobHandleDto
	{
		[DataMember]
		public System.Guid ClientJobHandle { get; private set; }

		public ClientJobHandleDto(System.Guid rootJobHandle, System.Guid clientJobHandle)
			: base(rootJobHandle)
		{
			ClientJobHandle = clientJobHandle;
		}
	}
}
