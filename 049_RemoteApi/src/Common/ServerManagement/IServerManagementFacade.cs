/*
 * Declares the server list contract and the codes it returns. A client reads the list, adds a
 * server and gets an AddServerResponseDto, edits one and gets an AddEditResultCodeDto, and removes
 * several by id in one call. It can also send a set of roles for one server and get a bool back.
 * AddEditResultCodeDto and ServerStatusDto share many names but not numbers. The aliases in
 * AddEditResultCodeDto and ServerRoleDto give other names to existing values.
 */
namespace WindowsClientApi.Common.ServerManagement
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common;
	using WindowsClientApi.Common.ServerManagement;
	using WindowsClientApi.Common.ServerManagement.Dtos;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface IServerManagementFacade
	{
		Task<IEnumerable<ListServerDto>> GetServersAsync(System.Threading.CancellationToken ct);
		Task<AddServerResponseDto> AddServerAsync(AddServerRequestDto addServerRequest, System.Threading.CancellationToken ct);
		Task RemoveServersAsync(IEnumerable<ServerIdDto> serverIds, System.Threading.CancellationToken ct);
		Task<AddEditResultCodeDto> EditServerAsync(EditServerRequestDto editServerRequest, System.Threading.CancellationToken ct);
		/// <summary>
		/// Roles go as a HashSet, so a role cannot appear twice. System, the alias of SystemServer,
		/// is the same value and adds no second entry.
		/// </summary>
		Task<bool> UpdateRolesAsync(ServerIdDto serverId, HashSet<ServerRoleDto> roles, System.Threading.CancellationToken ct);
	}
}

namespace WindowsClientApi.Common.ServerManagement.Dtos
{
	/// <summary>
	/// The aliases below carry no EnumMember attribute and reuse the numbers of the members above,
	/// so InvalidCredentials == CredentialsMismatchError is true. Using an alias and its member as
	/// two case labels in one switch is a duplicate case and does not compile.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum AddEditResultCodeDto
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CredentialsMismatchError = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AccessDenied = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SecurityVerificationFailed = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NoContact = 4,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NoServerResponse = 5,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CommunicationError = 6,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		PrimaryCommunicationError = 7,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ResolveHostNameFailure = 8,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerMissing = 9,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerIdMismatchError = 10,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerAlreadyExistingError = 11,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ProtocolVersionError = 12,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerTooBusy = 13,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Error = 14,

		// The names the newer client pages give the same codes.
		Success = Ok,
		InvalidCredentials = CredentialsMismatchError,
		UnauthorizedUser = AccessDenied,
		/// <summary>
		/// This NoContactWithServer is value 4 of AddEditResultCodeDto. JobStatusDto has its own
		/// NoContactWithServer at 8, and the two belong to unrelated types.
		/// </summary>
		NoContactWithServer = NoContact,
		PrimaryCommunicationFailure = PrimaryCommunicationError,
		UnableToLocateServerHostName = ResolveHostNameFailure,
		ServerIdMismatch = ServerIdMismatchError,
		ServerAlreadyExists = ServerAlreadyExistingError,
		WrongProtocolVersion = ProtocolVersionError,
		ServerToBusy = ServerTooBusy,
		Failed = Error,
	}

	/// <summary>
	/// DeviceServer is 0, so default(ServerRoleDto) is DeviceServer.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum ServerRoleDto
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DeviceServer = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		PrimaryServer = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SystemServer = 2,

		/// <summary>
		/// The server the client talks to for the whole system.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Communication = 3,

		// The name the newer client pages give this role.
		System = SystemServer,
	}

	/// <summary>
	/// Shares names with several AddEditResultCodeDto members but uses other numbers: NoContact is
	/// 1 here and 4 there, and ServerTooBusy is 9 here and 13 there. Converting between the two
	/// enums must go by name, not by cast.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum ServerStatusDto
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Ok = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NoContact = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		AccessDenied = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SecurityVerificationFailed = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		NoServerResponse = 4,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		CommunicationError = 5,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ResolveHostNameFailure = 6,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ProtocolVersionError = 7,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerIdMismatchError = 8,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerTooBusy = 9,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Disconnected = 10,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Connected = 11,

		/// <summary>
		/// The server has started its client caches; set once, never reset.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Started = 12,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Faulted = 13,
	}
}
