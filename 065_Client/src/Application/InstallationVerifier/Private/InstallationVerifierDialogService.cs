/*
 * Watches for servers being added and opens the verifier dialog for each new server whose verifier
 * reports running. StartListeningForServerChanges must run first: it attaches the handler and
 * stores the owner view model. Each opening uses a command built by the injected factory from that
 * owner.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Client.Application.InstallationVerifier.Private
{
    [SingleInstance]
    internal class InstallationVerifierDialogService : IInstallationVerifierDialogService
    {
        private readonly IServerInformationService serverInformationService;

        private readonly Func<IViewModelBase, ServerId, IShowInstallationVerifierDialogCommand> provider;

        private readonly IInstallationVerifierService installationVerifierService;

        /// <summary>
        /// Read only when an event arrives, so the latest owner passed in is used for every later
        /// addition.
        /// </summary>
        private IViewModelBase owner;

        public InstallationVerifierDialogService(
            IServerInformationService serverInformationService,
            Func<IViewModelBase, ServerId, IShowInstallationVerifierDialogCommand> provider,
            IInstallationVerifierService installationVerifierService)
        {
            this.serverInformationService = serverInformationService;
            this.provider = provider;
            this.installationVerifierService = installationVerifierService;
        }

        public void StartListeningForServerChanges(IViewModelBase newOwner)
        {
            serverInformationService.ServerAdded += HandleServerAdded;
            owner = newOwner;
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs args)
        {
            // Event handlers return void, so the task is handed to CrashOnFaulted instead of being
            // awaited.
            HandleServerAddedAsync(args).CrashOnFaulted();
        }

        private async Task HandleServerAddedAsync(ServersChangedEventArgs args)
        {
            // Servers are checked one after another, and each check is awaited before the next
            // starts.
            foreach (var serverId in args.ServerIds)
            {
                // The try sits inside the loop, so a CommunicationException from one server is
                // logged and the remaining servers are still checked.
                try
                {
                    if (await installationVerifierService.GetIsRunningAsync(serverId))
                    {
                        provider(owner, serverId).Execute(serverId);
                    }
                }
                catch (CommunicationException exception)
                {
                    Log.Warn("Unable to retrieve BRIVIDOR state from server: {0}", exception);
                }
            }
        }
    }
}
