/*
 * Lists remote servers for the signed-in account's selected organization. It gets an access token
 * for the sign-in's security identifier, fetches the organization's servers, and wraps each one as
 * an active RemoteServerViewModel. A missing token, no selected organization or an empty server
 * list is logged as a warning and returns an empty list instead of throwing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Application.ServerDiscovery;
using Client.Common.SecureRemoteAccessV2.SignIn;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Common.SecureRemoteAccessV2.Private
{
    [SingleInstance]
    internal class RemoteAccessV2Service : IRemoteAccessV2Service
    {
        private readonly IMyTelvonexSignInService myTelvonexSignInService;
        private readonly ITelvonexConnectService telvonexConnectService;

        public RemoteAccessV2Service(IMyTelvonexSignInService myTelvonexSignInService, ITelvonexConnectService telvonexConnectService)
        {
            this.myTelvonexSignInService = myTelvonexSignInService;
            this.telvonexConnectService = telvonexConnectService;
        }


        public async Task<IReadOnlyList<RemoteServerViewModel>> GetServerListAsync()
        {
            // The collection is returned as the IReadOnlyList result, so every early exit still
            // hands back an empty collection rather than null.
            var remoteServers = new ConcurrentObservableCollection<RemoteServerViewModel>();

            // A null token means none could be obtained for the current security identifier.
            var accessToken = await telvonexConnectService.GetAccessTokenAsync(myTelvonexSignInService.SecurityIdentifier);

            if (accessToken == null)
            {
                Log.Warn("Could not fetch SRA v2 servers: Failed to fetch Cognito access token");
                return remoteServers;
            }

            // This check runs after the token fetch, so a token is requested even when no
            // organization is selected.
            if (string.IsNullOrEmpty(myTelvonexSignInService.SelectedOrganizationId))
            {
                Log.Warn("No organization has been selected");
                return remoteServers;
            }

            // Both the selected organization ID and the token checked above are passed to the
            // server query.
            var availableServers = await telvonexConnectService.GetServersAsync(myTelvonexSignInService.SelectedOrganizationId, accessToken);

            if (availableServers.IsEmpty())
            {
                Log.Warn("No SRA v2 servers were found");
                return remoteServers;
            }

            foreach (var server in availableServers)
            {
                //A star '*' is added so that it is checked that the User is in authorization.
                remoteServers.Add(
                    new RemoteServerViewModel(
                        new ServerData() { Name = server.Name + "*" },
                        isActive: true));
            }

            return remoteServers;
        }
    }
}
