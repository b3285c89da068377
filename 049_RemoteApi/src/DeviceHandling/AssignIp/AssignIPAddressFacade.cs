/*
 * Declares the contract for giving devices IP addresses through a server. It covers finding free
 * addresses in a range, checking one address, finding which listed devices are local, starting the
 * assign job, and reading current settings. StartAssignIPJobAsync returns a Task with no result.
 */
namespace WindowsClientApi.DeviceHandling.AssignIp
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common;
	using WindowsClientApi.Common.ServerManagement;
	using WindowsClientApi.DeviceHandling.AssignIp;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface IAssignIPAddressFacade
	{
		/// <summary>
		/// The range, the subnet mask and the returned addresses are plain strings, so the contract
		/// does not fix their format.
		/// </summary>
		Task<IList<string>> SearchForAvailableIPAddressesAsync(ServerIdDto serverId, string ipAddressRange, int numberOfRequestedAddresses, string subnetMask, System.Threading.CancellationToken ct);
		Task<bool> IsAddressAvailableAsync(ServerIdDto serverId, string ipAddress, System.Threading.CancellationToken ct);
		Task<IList<int>> DiscoverLocalInListAsync(ServerIdDto serverId, IList<int> devices, System.Threading.CancellationToken ct);
		Task StartAssignIPJobAsync(ServerIdDto serverId, IList<DeviceIPSettingsDto> devices, System.Threading.CancellationToken ct);
		Task<IEnumerable<AssignIPSettingsDto>> GetAssignIPSettingsAsync(IList<IdDto> deviceIds, System.Threading.CancellationToken ct);
	}

	[System.Runtime.Serialization.DataContractAttribute()]
	public enum RepairIPResultCodeDto
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Canceled = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Error = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NoContact = 3,
	}
}
