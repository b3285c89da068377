/*
 * Turns a deep link's parameters into a live-view navigation. Execute opens the plain live tab
 * when no navigation parameter is present, shows a server-not-found status view when the server id
 * cannot be resolved, and otherwise picks one target. A split view built from cameraIds and
 * viewIds comes first; after that a single view, camera or dashboard is chosen, falling back to
 * the server's root folder. The telemetry struct is passed by ref through every helper, so
 * parameter successes and failures collect in the caller's copy. The reuseTab flag lets the
 * single-target paths select a matching open tab instead of opening a new one.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Properties;
using Client.Views;
using Client.Views.Data;
using Client.Views.Tab;
using Client.Views.Tab.Navigation;
using WindowsClientApi.Services.WebPages.Dtos;

namespace Client.Application.DeepLinks.Private;

/// <summary>
/// Navigates to live views as indicated by the deep link and may open the live tab.
/// </summary>
public class OpenLiveAction : IDeepLinkAction
{
    private readonly ITabService tabService;
    private readonly IOpenTabService openTabService;
    private readonly IDictionary<string, string> parameters;
    private readonly IServerInformationService serverInformationService;
    private readonly ICameraCacheService cameraCacheService;
    private readonly IViewCacheService viewCacheService;
    private readonly IWebPageCacheService webPageCacheService;
    private readonly IViewNavigationGroupPlugin viewNavigationGroupPlugin;
    private readonly ICameraNavigationGroupPlugin cameraNavigationGroupPlugin;

    public OpenLiveAction(
        ITabService tabService,
        IOpenTabService openTabService,
        IDictionary<string, string> parameters,
        IServerInformationService serverInformationService,
        ICameraCacheService cameraCacheService,
        IViewCacheService viewCacheService,
        IWebPageCacheService webPageCacheService,
        IViewNavigationGroupPlugin viewNavigationGroupPlugin,
        ICameraNavigationGroupPlugin cameraNavigationGroupPlugin)
    {
        this.tabService = tabService;
        this.openTabService = openTabService;
        this.parameters = parameters;
        this.serverInformationService = serverInformationService;
        this.cameraCacheService = cameraCacheService;
        this.viewCacheService = viewCacheService;
        this.webPageCacheService = webPageCacheService;
        this.viewNavigationGroupPlugin = viewNavigationGroupPlugin;
        this.cameraNavigationGroupPlugin = cameraNavigationGroupPlugin;
    }

    public void Execute(ref DeepLinkTelemetry telemetry)
    {
        // Without any navigation parameter there is nothing to resolve, so the live tab is opened
        // and selected before the server id is even checked.
        if (!DeepLinkActionHelper.HasNavigationParameter(this.parameters))
        {
            this.openTabService.OpenTab(new TabInfo { Identifier = TabIdentifier.LiveView, IsSelected = true });
            return;
        }

        // The server id from the link is checked against every server the client knows; all later
        // lookups are scoped to this id.
        if (!DeepLinkActionHelper.TryValidateAndGetServerId(this.parameters, this.serverInformationService.GetAllServerIds(), ref telemetry, out var serverId))
        {
            this.openTabService.OpenStatusViewInNavigationTab(Resources.ServerNotFound);
            Log.Warn("Unable to navigate to live view via deep link, displaying error message");
            return;
        }

        // Split view takes precedence when cameraIds or viewIds is present
        if (this.parameters.ContainsKey("cameraIds") || this.parameters.ContainsKey("viewIds"))
        {
            this.NavigateToLiveSplitView(serverId, ref telemetry);
            return;
        }

        // The helper's return value is ignored, so reuseTab is used whatever the parsing outcome
        // was. The split-view path above returns before this point and never reads the flag.
        DeepLinkActionHelper.TryGetReuseTab(this.parameters, ref telemetry, out var reuseTab);
        // When several single-target keys are present, only one is used, in this order: viewId,
        // then cameraId, then webPageId.
        if (this.parameters.ContainsKey("viewId"))
        {
            this.NavigateToLiveView(serverId, reuseTab, ref telemetry);
        }
        else if (this.parameters.ContainsKey("cameraId"))
        {
            this.NavigateToLiveCamera(serverId, reuseTab, ref telemetry);
        }
        else if (this.parameters.ContainsKey("webPageId"))
        {
            this.NavigateToLiveDashboard(serverId, reuseTab, ref telemetry);
        }
        else
        {
            // With a valid server but no target key, the user lands on that server's root folder
            // in the view navigation group.
            this.openTabService.OpenServerFolderInNavigationTab(this.viewCacheService.GetServerRoot(serverId), this.viewNavigationGroupPlugin);
        }
    }

    private void NavigateToLiveView(ServerId serverId, bool reuseTab, ref DeepLinkTelemetry telemetry)
    {
        var serverRoot = this.viewCacheService.GetServerRoot(serverId);
        // A missing root means the view cache holds no tree for this server. This path only logs
        // and returns, without the status view shown for other failures.
        if (serverRoot == null)
        {
            Log.Warn("Failed to navigate to requested live view from deep link");
            return;
        }

        if (DeepLinkActionHelper.TryGetId(this.parameters, "viewId", ref telemetry, out var id))
        {
            // A link whose viewId is the root's own id asks for the whole server folder, so the
            // folder is opened rather than a single view.
            if (id!.Value == serverRoot.Id)
            {
                this.openTabService.OpenServerFolderInNavigationTab(serverRoot, this.viewNavigationGroupPlugin);
                return;
            }

            if (DeepLinkActionHelper.TryValidateAndGetLayoutItem(id.Value, serverRoot, ref telemetry, out var requestedViewLayoutItem))
            {
                // Only a tab showing the same layout item qualifies for reuse; the camera argument
                // is null because the match here is by view.
                if (reuseTab && DeepLinkTabHelper.TryFindExistingLiveViewTab(this.tabService, requestedViewLayoutItem, null, out var existingViewTab))
                {
                    this.tabService.RequestSelection(existingViewTab);
                    Log.Debug("Triggered deep link reused an existing live view tab");
                    return;
                }

                this.openTabService.OpenView(requestedViewLayoutItem);
                Log.Debug("Opened and navigated to a live view triggered by a deep link");
                return;
            }
        }

        // Reached when viewId is missing or unparsable, or no layout item under the root has that
        // id. The error is shown in the view navigation group.
        this.openTabService.OpenStatusViewInNavigationTab(Resources.ViewNotFound, false, serverId, this.viewNavigationGroupPlugin);
        Log.Warn("Failed to navigate to requested live view from deep link, opened error screen");
    }

    private void NavigateToLiveCamera(ServerId serverId, bool reuseTab, ref DeepLinkTelemetry telemetry)
    {
        // The camera must be in the cached camera list for this server. Otherwise the camera
        // navigation group shows CameraNotFound.
        if (DeepLinkActionHelper.TryValidateAndGetCameraModel(this.parameters, serverId, this.cameraCacheService.CameraList, ref telemetry, out var cameraModel))
        {
            // Handle reuse or open new tab for single camera
            if (reuseTab && DeepLinkTabHelper.TryFindExistingLiveViewTab(this.tabService, null, cameraModel, out var existingCameraTab))
            {
                this.tabService.RequestSelection(existingCameraTab);
                Log.Debug("Triggered deep link reused an existing live view tab");
            }
            else
            {
                this.openTabService.OpenCameraInNewTab(cameraModel);
                Log.Debug("Opened and navigated to live view via deep link");
            }
        }
        else
        {
            this.openTabService.OpenStatusViewInNavigationTab(Resources.CameraNotFound, false, serverId, this.cameraNavigationGroupPlugin);
            Log.Warn("Unable to navigate to live view via deep link, displaying error message");
        }
    }

    private void NavigateToLiveSplitView(ServerId primaryServerId, ref DeepLinkTelemetry telemetry)
    {
        // Camera frames are appended before view frames. A helper that fails adds nothing, so a
        // link with one valid list and one invalid list still opens a split view with the valid
        // items.
        var viewFrames = new List<ViewFrame>();

        if (DeepLinkActionHelper.TryGetCameraViewFrames(
            this.parameters,
            primaryServerId,
            this.serverInformationService,
            this.cameraCacheService,
            out var cameraIdFrames,
            ref telemetry))
        {
            viewFrames.AddRange(cameraIdFrames!);
        }

        if (DeepLinkActionHelper.TryGetViewFramesFromViewIds(
            this.parameters,
            primaryServerId,
            this.serverInformationService,
            this.viewCacheService,
            out var viewIdFrames,
            ref telemetry))
        {
            viewFrames.AddRange(viewIdFrames!);
        }

        // Both lists produced nothing. The message depends only on whether viewIds is present, so
        // a link carrying both keys reports ViewNotFound.
        if (viewFrames.Count == 0)
        {
            Log.Warn("Failed to navigate to split view via deep link, no valid cameras or views found");

            // Show appropriate error message based on which parameter was used
            if (this.parameters.ContainsKey("viewIds"))
            {
                this.openTabService.OpenStatusViewInNavigationTab(Resources.ViewNotFound, false, primaryServerId, this.viewNavigationGroupPlugin);
            }
            else
            {
                this.openTabService.OpenStatusViewInNavigationTab(Resources.CameraNotFound, false, primaryServerId, this.cameraNavigationGroupPlugin);
            }

            return;
        }

        var layoutItem = ViewFrameCreator.CreateLayoutItem(primaryServerId, viewFrames);
        // If no layout item can be built from the frames, nothing is opened and nothing is logged.
        if (layoutItem != null)
        {
            this.openTabService.OpenView(layoutItem);
            Log.Debug($"Opened dynamic split view with {viewFrames.Count} items via deep link");
        }
    }

    private void NavigateToLiveDashboard(ServerId serverId, bool reuseTab, ref DeepLinkTelemetry telemetry)
    {
        // A missing or unparsable webPageId only logs. Unlike the view and camera paths, no status
        // view is shown.
        if (!DeepLinkActionHelper.TryGetId(this.parameters, "webPageId", ref telemetry, out var webPageId))
        {
            Log.Warn("Failed to navigate to requested dashboard from deep link");
            return;
        }

        // The page must exist in the cache for this server and be presented as a dashboard. A page
        // placed anywhere else counts as a failed webPageId parameter.
        if (!this.webPageCacheService.TryFindWebPage(webPageId!.Value, serverId, out var webPage) || webPage.PresentationPlace != PresentationPlace.Dashboard)
        {
            telemetry.ParametersFailed.Add("webPageId");
            Log.Warn("Failed to find dashboard for deep link navigation");
            return;
        }

        // A single web-page frame is built from the cached page's title, absolute URI, id and
        // production status. IsDashboard marks it as a dashboard frame.
        var viewFrame = new WebpageViewFrame(null, null, serverId)
        {
            Name = webPage.Title,
            Uri = webPage.WebPageUri.AbsoluteUri,
            WebPageId = webPage.Id,
            ProductionStatus = webPage.ProductionStatus,
            IsDashboard = true,
        };

        var layoutItem = new ViewGroupLayoutItem(viewFrame, 0);

        // Check for reuseTab=true and existing dashboard tab
        if (reuseTab && DeepLinkTabHelper.TryFindExistingLiveViewDashboardTab(this.tabService, webPageId.Value, out var existingDashboardTab))
        {
            this.tabService.RequestSelection(existingDashboardTab);
            Log.Debug("Triggered deep link reused an existing live view dashboard tab");
        }
        else
        {
            this.openTabService.OpenView(layoutItem);
            Log.Debug("Opened and navigated to a dashboard triggered by a deep link");
        }

        // The parameter counts as succeeded on both branches, whether an existing tab was reused
        // or a new one opened.
        telemetry.ParametersSucceeded.Add("webPageId");
    }
}
