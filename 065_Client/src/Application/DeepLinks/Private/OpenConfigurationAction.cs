/*
 * Handles a deep link that opens the configuration tab, optionally at a named page. Execute reads
 * the reuse-tab flag. If a page parameter exists, it parses that value into a ConfigureItemId and
 * either selects an existing tab for that page or navigates to it. A missing or unparsable page
 * falls back to opening the configuration tab with no page chosen. The page outcome is recorded in
 * the telemetry passed by reference.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Logging;
using Client.Configuration.Tab;
using Client.Tabs;

namespace Client.Application.DeepLinks.Private;

public class OpenConfigurationAction : IDeepLinkAction
{
    private readonly ITabService tabService;
    private readonly IOpenTabService openTabService;
    private readonly IConfigurationPageService configurationPageService;
    private readonly IDictionary<string, string> parameters;

    public OpenConfigurationAction(ITabService tabService, IOpenTabService openTabService, IDictionary<string, string> parameters, IConfigurationPageService configurationPageService)
    {
        this.tabService = tabService;
        this.openTabService = openTabService;
        this.parameters = parameters;
        this.configurationPageService = configurationPageService;
    }

    public void Execute(ref DeepLinkTelemetry telemetry)
    {
        DeepLinkActionHelper.TryGetReuseTab(parameters, ref telemetry, out var reuseTab);

        if (parameters.ContainsKey("page"))
        {
            NavigateToConfigurationPage(reuseTab, ref telemetry);
        }
        else
        {
            Log.Debug("Triggered deep link lacking configuration page ID, opening configuration tab without a specified page");
            openTabService.OpenConfiguration(Guid.Empty);
        }
    }

    private void NavigateToConfigurationPage(bool reuseTab, ref DeepLinkTelemetry telemetry)
    {
        if (TryParsePageId(ref telemetry, out var parsedConfigurationItem))
        {
            // Reuse needs both the flag and an already open tab for the parsed page; otherwise the
            // page service navigates to it.
            if (reuseTab && DeepLinkTabHelper.TryFindExistingConfigurationTab(tabService, parsedConfigurationItem, out var configurationTab))
            {
                tabService.RequestSelection(configurationTab);
                Log.Debug("Triggered deep link reused an existing configuration tab");
            }
            else
            {
                configurationPageService.GoToConfigurationPage(parsedConfigurationItem);
                Log.Debug("Opened and navigated to a configuration page triggered by a deep link");
            }
        }
        else
        {
            Log.Warn("Unable to parse configuration page ID received via deep link, opening configuration tab without a specified page");
            openTabService.OpenConfiguration(Guid.Empty);
        }
    }

    private bool TryParsePageId(ref DeepLinkTelemetry telemetry, out ConfigureItemId parsedConfigurationItem)
    {
        // Placeholder so the out value is definitely assigned when the page key is missing and
        // TryParse is skipped.
        parsedConfigurationItem = ConfigureItemId.DeviceDiscovery;

        // Parsing ignores case, so "devicemanagement" yields ConfigureItemId.DeviceManagement;
        // Enum.TryParse also accepts numeric strings.
        if (parameters.TryGetValue("page", out var page) &&
            Enum.TryParse(page, true, out parsedConfigurationItem))
        {
            telemetry.ParametersSucceeded.Add("page");
            return true;
        }
        telemetry.ParametersFailed.Add("page");
        return false;
    }

}
