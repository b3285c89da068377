namespace WindowsClientApi.Common.MyTelvonex
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common;
	using WindowsClientApi.Common.MyTelvonex;
	using WindowsClientApi.Common.MyTelvonex.Dtos;
	using WindowsClientApi.Common.ServerManagement;
	using System.CodeDom.Compiler;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface IMyTelvonexFacade
	{
		Task<MyTelvonexAccountDto> GetMyTelvonexAccountAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);
		/// <summary>
		/// Takes no server id, unlike the other members here. The target must be carried inside the
		/// DTO.
		/// </summary>
		Task SetMyTelvonexAccountAsync(MyTelvonexAccountDto myTelvonexAccountDto, System.Threading.CancellationToken ct);
		Task<MyTelvonexUserDto> GetMyTelvonexUserAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);
		/// <summary>
		/// Lets a caller check whether an account exists before calling GetMyTelvonexAccountAsync.
		/// </summary>
		Task<bool> HasMyTelvonexAccountAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);

		// The newer account pages' calls.
		Task RemoveMyTelvonexAccountAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);
		/// <summary>
		/// Signs in with the credentials from the server (used when the client itself can't reach the sign-in service).
		/// </summary>
		Task<MyTelvonexAccountResultDto> CheckMyTelvonexCredentialsAsync(ServerIdDto serverId, string userName, string password, System.Threading.CancellationToken ct);
		/// <summary>
		/// Stores the client's access token (from signing in on the client) on the server; false when the server refuses it.
		/// </summary>
		Task<bool> SetClientAccessTokenAsync(ServerIdDto serverId, string token, string secret, System.Threading.CancellationToken ct);
		Task<bool> RemoveClientAccessTokenAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);
	}
}
