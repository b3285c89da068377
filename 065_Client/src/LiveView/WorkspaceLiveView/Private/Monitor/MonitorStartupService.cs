/*
 * Shows the monitor startup screens once the view caches of newly added servers are ready. Start
 * subscribes to ServerAdded unless the NewClientStructure development feature is on. Each event
 * waits for the first flush of every added server's view cache, then dispatches
 * monitorService.ShowStartupScreens to the UI thread.
 */
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    [SingleInstance]
    public class MonitorStartupService : IMonitorStartupService
    {
        private readonly IMonitorService monitorService;
        private readonly IServerInformationService serverInformationService;
        private readonly ICacheService cacheService;
        private readonly IDispatcherService dispatcherService;
        
        public MonitorStartupService(IMonitorService monitorService,
                                     IServerInformationService serverInformationService,
                                     ICacheService cacheService,
                                     IDispatcherService dispatcherService)
        {
            this.monitorService = monitorService;
            this.serverInformationService = serverInformationService;
            this.cacheService = cacheService;
            this.dispatcherService = dispatcherService;
        }

        public void Start()
        {
            if (CA.Core.FeatureToggling.DevelopmentFeatures.NewClientStructure)
            {
                return;
            }

            serverInformationService.ServerAdded += OnServerAdded;
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            var waitForServerAdded = e.ServerIds.Select(WaitForViewCacheAsync);
            // ContinueWith with no options runs the continuation however the combined wait ends,
            // so the startup screens are shown even if one wait failed.
            TaskEx.WhenAll(waitForServerAdded).ContinueWith(ascendantTask => ShowStartupScreens()).FailOnFaulted();
        }

        private async Task WaitForViewCacheAsync(ServerId serverId)
        {
            var viewCache = cacheService.GetCache<IViewCache>(serverId);
            await viewCache.WaitForFirstFlushAsync();
        }

        private void ShowStartupScreens()
        {
            // The continuation is not tied to the UI thread, so showing the windows is queued onto
            // it through the dispatcher.
            dispatcherService.BeginDispatchOnUIThread(monitorService.ShowStartupScreens);
        }
    }
}
