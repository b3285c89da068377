/*
 * Forwards installation verifier requests for one server to a facade and turns communication
 * failures into fallback results. Starting tests passes the caller's cancellation token through,
 * while the status, report and count queries use CancellationToken.None. On a communication
 * exception the failure is logged and the query returns null, 0 or true depending on which query
 * it was, so callers must handle those defaults. The running check reads the cached user
 * permissions first and only contacts the server when the user can manage the system.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;

using WindowsClientApi.Services.InstallationVerifier;

namespace Client.Application.InstallationVerifier.Private;

internal class InstallationVerifierService : IInstallationVerifierService
{
    private readonly IInstallationVerifierFacade installationVerifierFacade;
    private readonly ICacheService cacheService;

    public InstallationVerifierService(IInstallationVerifierFacade installationVerifierFacade, ICacheService cacheService)
    {
        this.installationVerifierFacade = installationVerifierFacade;
        this.cacheService = cacheService;
    }

    /// <summary>
    /// No exception handling here: facade failures reach the caller through the returned task.
    /// </summary>
    public Task StartTestsAsync(ServerId serverId, CancellationToken ct)
    {
        return installationVerifierFacade.RunTestsAsync(serverId, ct);
    }

    public async Task<InstallationVerifierEventArgs> GetCachedTestInfoAsync(ServerId serverId)
    {
        try
        {
            return await installationVerifierFacade.GetStatusAsync(serverId, CancellationToken.None);
        }
        catch (System.ServiceModel.CommunicationException e)
        {
            Log.Warn(e);
        }

        // Null means the status could not be fetched because of a communication failure.
        return null;
    }

    public Task<bool> GetIsRunningAsync(ServerId serverId)
    {
        try
        {
            IUserPermissionCache serverPermission = cacheService.GetCache<IUserPermissionCache>(serverId);

            // A user without system-management permission gets false without any server call.
            return serverPermission.Permissions.CanManageSystem
                ? installationVerifierFacade.GetIsRunningAsync(serverId)
                : Task.FromResult(false);
        }
        catch (CacheNotFoundException e)
        {
            // A missing permission cache for this server is treated as not running.
            Log.Warn("Unable to retrieve user permission cache from server: {0}", e);
            return Task.FromResult(false);
        }
    }

    public async Task<InstallationVerifierReportDto> GetReportAsync(ServerId serverId)
    {
        try
        {
            return await installationVerifierFacade.GetReportAsync(serverId, CancellationToken.None);
        }
        catch (System.ServiceModel.CommunicationException e)
        {
            Log.Warn(e);
        }
        catch (System.InvalidOperationException e)
        {
            // Unlike the other queries, the report call also logs an InvalidOperationException and
            // turns it into null.
            Log.Warn(e);
        }

        return null;
    }

    public async Task<int> GetSupportedDeviceCountAsync(ServerId serverId)
    {
        try
        {
            return await installationVerifierFacade.GetSupportedDeviceCountAsync(serverId, CancellationToken.None);
        }
        catch (System.ServiceModel.CommunicationException e)
        {
            Log.Warn(e);
        }

        // A failed query reads as zero supported devices, which callers cannot tell apart from a
        // real zero.
        return 0;
    }

    public async Task<int> GetTotalDeviceCountAsync(ServerId serverId)
    {
        try
        {
            return await installationVerifierFacade.GetTotalDeviceCountAsync(serverId, CancellationToken.None);
        }
        catch (System.ServiceModel.CommunicationException e)
        {
            Log.Warn(e);
        }

        return 0;
    }

    public async Task<bool> HasMultipleNetworkInterfacesAsync(ServerId serverId)
    {
        try
        {
            return await installationVerifierFacade.HasMultipleNetworkInterfacesAsync(serverId);
        }
        catch (System.ServiceModel.CommunicationException e)
        {
            Log.Warn(e);
        }

        // On communication failure this returns true, so an unreachable server counts as having
        // several network interfaces.
        return true;
    }
}
