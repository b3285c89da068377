/*
 * Declares the identity search contract: domain information for a server, and a search by
 * SearchCriteriaDto that returns IdentityItemDto items. GetServerDomainInfoAsync takes no
 * CancellationToken. ServerSearchTypeDto names where a search looks; Unknown is 0, and Local is an
 * alias of Server (2), not a fourth member.
 */
namespace WindowsClientApi.Common.UserSearch
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common.ServerManagement;
	using WindowsClientApi.Common.UserSearch;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface IUserSearchFacade
	{
		/// <summary>
		/// Unlike SearchIdentityAsync, this call has no CancellationToken, so a caller cannot
		/// cancel it through the contract.
		/// </summary>
		Task<ServerDomainInfoDto> GetServerDomainInfoAsync(ServerIdDto serverId);
		Task<IEnumerable<IdentityItemDto>> SearchIdentityAsync(SearchCriteriaDto searchCriteriaDto, System.Threading.CancellationToken ct);
	}

	[System.Runtime.Serialization.DataContractAttribute()]
	public enum ServerSearchTypeDto
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Unknown = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Domain = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Server = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Entra = 3,

		// The name the user permission page gives the local server's accounts.
		Local = Server,
	}
}
