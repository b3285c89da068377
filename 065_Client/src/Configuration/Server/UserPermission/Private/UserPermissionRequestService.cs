/*
 * Wraps IUserFacade calls that read and change a server's trusted user database and composite
 * privileges. Most methods run the facade call inside
 * progressService.ShowProgressWithTelemetryAsync for an owning view model: they set the progress
 * model's title, message and error text, pass a telemetry resource, and require a non-null owner.
 * One overload of GetTrustedUserDBInfoAsync skips the progress wrapper and returns null on
 * cancellation or on a communication failure. After identities are removed, the updated
 * configuration is also pushed into the shared UserDataManager singleton.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Server.UserPermission.Private
{
	public class UserPermissionRequestService : IUserPermissionRequestService
	{
		private readonly IUserFacade userFacade;
		private readonly IProgressService progressService;

		public UserPermissionRequestService(
			IUserFacade userFacade,
			IProgressService progressService)
		{
			this.userFacade = userFacade;
			this.progressService = progressService;
		}

		public Task<AuthorizationRulesDto> RemoveTrustedIdentitiesAsync(IViewModelBase owner, ServerId serverId, IList<AuthorizationRuleDto> identities)
		{
			Parameter.RequiresNotNull(owner, nameof(owner));
			return progressService.ShowProgressWithTelemetryAsync(
				owner,
				async (model, ct) =>
				{
					model.Title = Resources.UserPermissions_Title;
					model.Message = Resources.UserManagement_Action_UpdateAuthorizationRule;
					model.AddErrorMessage<Exception>(Resources.UserManagement_Failed_Remove);

					// The cancellation token comes from the progress wrapper, so cancelling the
					// progress also cancels the server call.
					var newUserConfiguration = await userFacade.RemoveTrustedIdentitiesAndGetUpdatedInfoAsync(serverId, identities, ct);
					// SetServerId comes before UpdateTrustedUserDBInfo so that the singleton
					// already holds this server's id when it receives the new configuration.
					UserDataManager.Instance.SetServerId(serverId);
					UserDataManager.Instance.UpdateTrustedUserDBInfo(newUserConfiguration);
					return newUserConfiguration;
				},
				UserInteractionTelemetryResources.UpdatingAuthorizationRule);
		}

		public Task<AuthorizationRulesDto> GetTrustedUserDBInfoAsync(
			IViewModelBase owner, 
			ServerId serverId)
		{
			Parameter.RequiresNotNull(owner, nameof(owner));
			return progressService.ShowProgressWithTelemetryAsync(
				owner,
				(model, ct) =>
				{
					model.Title = Resources.UserPermissions_Title;
					model.Message = Resources.UserManagement_Description;
					model.AddErrorMessage<Exception>(Resources.UserManagement_Failed_UserConfiguration);

					// The facade task is returned directly without await, because nothing has to
					// run after it inside the lambda.
					return userFacade.ObtainTrustedUserDBInfoAsync(
						serverId,
						ct);
				},
				UserInteractionTelemetryResources.RetrievingUserInformation);
		}

		/// <summary>
		/// Background variant with no owner or progress display. Cancellation returns null
		/// silently, a CommunicationException is logged as a warning and also returns null, and any
		/// other exception propagates, so callers must handle a null result.
		/// </summary>
		public async Task<AuthorizationRulesDto> GetTrustedUserDBInfoAsync(ServerId serverId, CancellationToken ct)
		{
			try
			{
				return await userFacade.ObtainTrustedUserDBInfoAsync(
					serverId,
					ct);
			}
			catch (OperationCanceledException)
			{
			}
			catch (CommunicationException e)
			{
				Log.Warn(e);
			}

			return null;
		}

		public Task<CompositePrivilegesDto> GetCompositePrivilegesAsync(
			IViewModelBase owner,
			ServerId serverId,
			IList<AuthorizationRuleDto> identities,
			bool getCurrentPrivileges)
		{
			Parameter.RequiresNotNull(owner, nameof(owner));
			return progressService.ShowProgressWithTelemetryAsync(
				owner,
				(model, ct) =>
				{
					model.Title = Resources.UserPermissions_Title;
					model.Message = Resources.UserManagement_Description;
					model.AddErrorMessage<Exception>(Resources.UserManagement_Failed_UserConfiguration);

					// getCurrentPrivileges is passed to the facade unchanged.
					return userFacade.GetCompositePrivilegesAsync(
						serverId,
						identities,
						getCurrentPrivileges,
						ct);
				},
				UserInteractionTelemetryResources.RetrievingUserInformation);
		}

		public Task<AuthorizationRulesDto> UpdateCompositePrivilegesAsync(
			IViewModelBase owner,
			ServerId serverId,
			CompositePrivilegesDto privileges)
		{
			Parameter.RequiresNotNull(owner, nameof(owner));
			return progressService.ShowProgressWithTelemetryAsync(
				owner,
				(model, ct) =>
				{
					model.Title = Resources.UserPermissions_Title;
					model.Message = Resources.UserManagement_Action_UpdateAuthorizationRule;
					model.AddErrorMessage<Exception>(Resources.UserManagement_Failed_UpdateTrustedIdentity);

					// Returns the updated rule set from the server; unlike
					// RemoveTrustedIdentitiesAsync, it does not push the result into
					// UserDataManager.
					return userFacade.UpdateCompositePrivilegesAndGetUpdatedInfoAsync(serverId, privileges, ct);
				},
				UserInteractionTelemetryResources.UpdatingAuthorizationRule);
		}
	}
}
