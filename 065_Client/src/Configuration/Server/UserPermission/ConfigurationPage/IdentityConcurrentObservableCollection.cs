/*
 * Keeps the identity view models for the permission page, filled from every known server and
 * updated as servers join or leave. GetIdentities clears the list and starts one fetch per server,
 * and each fetch adds that server's trusted identities; AddWithoutDuplicate and Update merge in
 * identities and rule changes. Subscribe must run before server events arrive, since ServerAdded
 * reads its token source, and UnSubscribe detaches the handlers and cancels. IdentitiesUpdated
 * reports each batch of changes with its kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;
using Client.Configuration.Server.UserPermission.EventArgsTypes;
using Client.Configuration.Server.UserPermission.Private;
using WindowsClientApi.Common.UserHandling;

#pragma warning disable CA1510 // False positive

namespace Client.Configuration.Server.UserPermission.ConfigurationPage;

internal class IdentityConcurrentObservableCollection :
    ConcurrentObservableCollection<IdentityViewModel>
{
    private readonly IServerInformationService serverInformationService;
    private readonly IUserPermissionRequestService requestService;
    private CancellationTokenSource cts;

    public IdentityConcurrentObservableCollection(IUserPermissionRequestService userPermissionRequestService,
        IServerInformationService serverInformationService)
    {
        requestService = userPermissionRequestService;
        this.serverInformationService = serverInformationService;
    }

    public event EventHandler<IdentitiesUpdatedEventArgs> IdentitiesUpdated;


    public IEnumerable<IdentityViewModel> UnsavedIdentities => Where(p => !p.IsSaved);
    public bool IsMultiServer => serverInformationService.HasMoreThanOneServer;


    public void Subscribe()
    {
        // Created before the handlers are attached, because ServerAdded reads cts.Token.
        cts = new CancellationTokenSource();
        serverInformationService.ServerAdded += ServerAdded;
        serverInformationService.ServerRemoved += ServerRemoved;
    }

    public void UnSubscribe()
    {
        serverInformationService.ServerAdded -= ServerAdded;
        serverInformationService.ServerRemoved -= ServerRemoved;
        // Cancels fetches started by ServerAdded; fetches from GetIdentities use the caller's
        // token instead.
        cts?.Cancel();
        cts?.Dispose();
    }

    public void GetIdentities(CancellationToken ct)
    {
        Clear();
        Log.Debug("Getting list of identities from server.");
        // Each fetch catches its own non-fatal errors, and ContinueWith runs on any outcome, so
        // IdentitiesUpdated is raised once all servers finish; the method itself returns without
        // waiting.
        Task.WhenAll(serverInformationService
            .GetAllServerInformation()
            .Select(s => GetIdentitiesFromServerAsync(s, ct))
            .ToList()).ContinueWith(_ => IdentitiesUpdated?.Invoke(this, new IdentitiesUpdatedEventArgs(IdentityUpdateType.Add)), CancellationToken.None);
    }

    public void AddWithoutDuplicate(IEnumerable<IdentityViewModel> viewModels)
    {
        // Duplicates match on Sid and server id together: with (S1, A) present, incoming (S1, A)
        // is dropped but (S1, B) is added.
        var newIdentities = viewModels.Where(vm => this.All(p => p.Sid != vm.Sid || p.Server.ServerId != vm.Server.ServerId))
                                      .ToList();
        Log.Info($"New users and groups: {newIdentities.Count}");
        AddRange(newIdentities);
        IdentitiesUpdated?.Invoke(this, new IdentitiesUpdatedEventArgs(IdentityUpdateType.Add));
    }

    public void Update(IList<AuthorizationRuleDto> authorizationRules)
    {
        foreach (var dto in authorizationRules)
        {
            // A rule with no matching view model is skipped; the event below is raised even if
            // nothing matched.
            this.FirstOrDefault(p => p.Sid == dto.Sid && (Guid)p.Server.ServerId == dto.ServerId)
                ?.RefreshViewModel(dto);
        }

        IdentitiesUpdated?.Invoke(this, new IdentitiesUpdatedEventArgs(IdentityUpdateType.Update));
    }

    private async Task GetIdentitiesFromServerAsync(ServerInformation server, CancellationToken ct)
    {
        try
        {
            var authorizationRules
                = await requestService.GetTrustedUserDBInfoAsync(server.ServerId, ct);

            // A null reply, or cancellation noticed after the reply, adds nothing.
            if (authorizationRules is null || ct.IsCancellationRequested)
            {
                return;
            }
            var viewModels = authorizationRules
                .TrustedIdentities.Select(i => new IdentityViewModel(i, server)).ToList();
            AddRange(viewModels);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // A failing server is logged and skipped so the other servers' identities still load.
            Log.Warn("Failed to retrieve identities from server.");
        }
    }

    private void ServerAdded(object sender, ServersChangedEventArgs e)
    {
        // IsMultiServer is read live from the service, so its change is announced by hand.
        OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsMultiServer)));
        foreach (var serverId in e.ServerIds)
        {
            var serverInformation = serverInformationService.TryGetServerInformation(serverId);
            // Not awaited: the event below fires before these identities arrive, and the fetch
            // adds them itself when its reply comes.
            GetIdentitiesFromServerAsync(serverInformation, cts.Token).CrashOnFaulted();
        }

        IdentitiesUpdated?.Invoke(this, new IdentitiesUpdatedEventArgs(IdentityUpdateType.Add));
    }

    private void ServerRemoved(object sender, ServersChangedEventArgs e)
    {
        OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsMultiServer)));
        foreach (var serverId in e.ServerIds)
        {
            // Copied to a list first so removal does not alter the collection mid-enumeration.
            Where(p => p.Server.ServerId == serverId).ToList().ForEach(p => Remove(p));
        }

        IdentitiesUpdated?.Invoke(this, new IdentitiesUpdatedEventArgs(IdentityUpdateType.Remove));
    }
}
