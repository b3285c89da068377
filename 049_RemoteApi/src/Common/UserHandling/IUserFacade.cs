/*
 * Declares the user and permission contract for one server, with each call taking a ServerIdDto. A
 * client reads its own identity and the composite privileges for a list of authorization rules. It
 * then sends updated privileges, creates or removes rules, or sets local security mode. The
 * update, remove, trusted-database and mode calls return an AuthorizationRulesDto, so the caller
 * gets rule information back in the same call. RoleTypeDto lists the roles, with aliases for other
 * names.
 */
namespace WindowsClientApi.Common.UserHandling
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common;
	using WindowsClientApi.Common.ServerManagement;
	using WindowsClientApi.Common.UserHandling;
	using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface IUserFacade
	{
		Task<PrincipalIdentityDto> GetPrincipalIdentityAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);
		/// <summary>
		/// getCurrentPrivileges is a plain Boolean sent with the rule list. The privileges come
		/// back as a CompositePrivilegesDto, which UpdateCompositePrivilegesAndGetUpdatedInfoAsync
		/// takes as its input.
		/// </summary>
		Task<CompositePrivilegesDto> GetCompositePrivilegesAsync(ServerIdDto serverId, IList<AuthorizationRuleDto> identities, Boolean getCurrentPrivileges, System.Threading.CancellationToken ct);
		Task<AuthorizationRulesDto> UpdateCompositePrivilegesAndGetUpdatedInfoAsync(ServerIdDto serverId, CompositePrivilegesDto updatedPrivileges, System.Threading.CancellationToken ct);
		Task<AuthorizationRulesDto> ObtainTrustedUserDBInfoAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);
		Task CreateAuthorizationRuleAsync(ServerIdDto serverId, AuthorizationRuleDto identity, System.Threading.CancellationToken ct);
		Task<AuthorizationRulesDto> RemoveTrustedIdentitiesAndGetUpdatedInfoAsync(ServerIdDto serverId, IList<AuthorizationRuleDto> identities, System.Threading.CancellationToken ct);
		Task<AuthorizationRulesDto> SetLocalSecurityModeAndListAsync(ServerIdDto serverId, Boolean shouldEnableLocalSecurity, System.Threading.CancellationToken ct);
	}

	[System.Runtime.Serialization.DataContractAttribute()]
	public enum RoleTypeDto
	{
		/// <summary>
		/// None is 0, so an unassigned role reads as None.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		None = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Administrator = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Operator = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Viewer = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Several = 4,

		// The roles of the newer user permission page.
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Monitor = 5,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerAdministrator = 6,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		ClientAdministrator = 7,

		// The names the user permission page gives the same roles.
		Observer = Viewer,
		/// <summary>
		/// Mixed, Observer and SystemAdministrator carry no EnumMember attribute and share numbers
		/// with Several, Viewer and Administrator. They are the same values, not roles of their
		/// own.
		/// </summary>
		Mixed = Several,
		SystemAdministrator = Administrator
	}
}
