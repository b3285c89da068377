/*
 * Handles a deep link that opens a device's web page tab. Execute stops when the user lacks access
 * to device web pages. It falls back to the device management configuration page when there is no
 * navigation parameter, when the server ID matches no known server, or when the device cannot be
 * found in the cached device list for that server. A found device has its open tab selected when
 * reuse is requested and such a tab exists. Otherwise it gets a new tab built from the cached
 * model's fields.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache.Devices;
using Client.Configuration.Tab;
using Client.DeviceWeb;
using Client.Management.Common.Devices;
using Client.Tabs;
using Client.Tabs.Settings;

namespace Client.Application.DeepLinks.Private;

public class OpenDeviceTabAction : IDeepLinkAction
{
    private readonly ITabService tabService;
    private readonly IOpenTabService openTabService;
    private readonly IDictionary<string, string> parameters;
    private readonly IServerInformationService serverInformationService;
    private readonly IDeviceCacheService deviceCacheService;
    private readonly IConfigurationPageService configurationPageService;

    public OpenDeviceTabAction(ITabService tabService, IOpenTabService openTabService, IDictionary<string, string> parameters, IServerInformationService serverInformationService, IDeviceCacheService deviceCacheService, IConfigurationPageService configurationPageService)
    {
        this.tabService = tabService;
        this.openTabService = openTabService;
        this.parameters = parameters;
        this.serverInformationService = serverInformationService;
        this.deviceCacheService = deviceCacheService;
        this.configurationPageService = configurationPageService;
    }

    public void Execute(ref DeepLinkTelemetry telemetry)
    {
        // Checked before anything else, so a user without access gets neither a device tab nor the
        // fallback page.
        if (!openTabService.HasPermissionsToAccess(TabIdentifier.DeviceWebPage))
        {
            Log.Info("Device tab deep link aborted, user does not have permission to modify devices.");
            return;
        }

        // Without a navigation parameter the link just opens device management and records no
        // parameter telemetry here.
        if (!DeepLinkActionHelper.HasNavigationParameter(parameters))
        {
            configurationPageService.GoToConfigurationPage(ConfigureItemId.DeviceManagement);
            return;
        }

        if (!DeepLinkActionHelper.TryValidateAndGetServerId(parameters, serverInformationService.GetAllServerIds(), ref telemetry, out var serverId))
        {
            Log.Warn("Unable to navigate to device tab via deep link, found no server based on server ID");
            configurationPageService.GoToConfigurationPage(ConfigureItemId.DeviceManagement);
            return;
        }

        DeepLinkActionHelper.TryGetReuseTab(parameters, ref telemetry, out var reuseTab);

        // Device lookup runs only after the server ID is validated, since the cached list is
        // searched with that serverId.
        if (DeepLinkActionHelper.TryValidateAndGetDeviceModel(parameters, serverId, deviceCacheService.DeviceList, ref telemetry, out var deviceModel))
        {
            if (reuseTab && DeepLinkTabHelper.TryFindExistingDeviceTab(tabService, deviceModel, out var deviceWebTabViewModel))
            {
                tabService.RequestSelection(deviceWebTabViewModel);
                Log.Debug("Triggered deep link reused an existing device tab");
            }
            else
            {
                // Name, ID, model and API mode come straight from the cached device model; no
                // discovery ID is passed.
                openTabService.OpenDeviceWebPage(serverId,
                    deviceModel.Name,
                    deviceModel.Id,
                    deviceModel.Model,
                    deviceModel.ApiMode,
                    discoveryId: null);

                Log.Debug("Navigated to a component triggered by a deep link");
            }
        }
        else
        {
            Log.Warn("Unable to navigate to device tab via deep link, found no device based on device ID");
            configurationPageService.GoToConfigurationPage(ConfigureItemId.DeviceManagement);
        }
    }
}
