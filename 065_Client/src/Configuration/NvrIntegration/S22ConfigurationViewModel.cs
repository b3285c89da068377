/*
 * Reads the switch address from the current user's registry each time the page loads and points
 * the embedded browser at it. HasAccess decides whether the page is offered at all.
 */
using System;

using Telvonex.UI.Mvvm;

using CA.Core.Nvr;
using CA.Core.RegistryAccess;

using Client.Common.Telemetering;
using Client.Common.UI.Controls.Web;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;

using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.NvrIntegration;

/// <summary>
/// Settings page that shows the network switch's own web page in an embedded browser. It is offered
/// only when the detected recorder is an Telvonex NVR whose name starts with "TELVONEX S22".
/// </summary>
public class S22ConfigurationViewModel : SwitchConfigurationItemBase
{
    /// <summary>
    /// Passed to GetString as the default registry value; like that value, it has no scheme.
    /// </summary>
    private const string DefaultS22ConfigurationHomePage = "192.168.0.1";
    private const string S22RegistryPath = "Software\\Telvonex Communications\\TELVONEX Recorder Toolbox";
    private const string S22IpRegistryKey = "SwitchIp";
    /// <summary>
    /// Prefix that HasAccess compares, ignoring case, against the detected recorder's name.
    /// </summary>
    private const string S22Identifier = "TELVONEX S22";
    private readonly INvrDetectionService nvrDetectionService;
    private readonly IRegistryAccessorFactory registryAccessorFactory;

    public S22ConfigurationViewModel(IWebBrowserViewModel webBrowserViewModel,
                                     INvrDetectionService nvrDetectionService,
                                     IRegistryAccessorFactory registryAccessorFactory,
                                     IViewService viewService)
        : base(viewService)
    {
        this.nvrDetectionService = nvrDetectionService;
        this.registryAccessorFactory = registryAccessorFactory;
        WebBrowserViewModel = webBrowserViewModel;
    }

    public override string AutomationId => "s22_config_item";
    public override string TelemetryName => UserInteractionTelemetryResources.S22;
    public override string HelpTopic => "configure-switch";
    public override string Title => Properties.Resources.S22ConfigurationViewModel_Title;
    public override string ToolTip => Properties.Resources.S22ConfigurationViewModel_ToolTip;
    public override ConfigureItemId NavigationId => ConfigureItemId.Switch;

    public IWebBrowserViewModel WebBrowserViewModel { get; }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // The registry is read again on every load, so a changed address takes effect the next
        // time the page is shown.
        var registryAccess = registryAccessorFactory.CreateCurrentUser(S22RegistryPath);
        var ipV4Address = registryAccess.GetString(S22IpRegistryKey, DefaultS22ConfigurationHomePage);
        // A trailing slash is appended to whatever address was read; no scheme is added here.
        WebBrowserViewModel.Address = $"{ipV4Address}/";
    }

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
        // The name match runs only after the NVR detection check passes, and a null name makes the
        // null-conditional comparison false, which hides the page.
        return base.HasAccess(permissions) && nvrDetectionService.IsTelvonexNvr &&
               nvrDetectionService.Name?.StartsWith(S22Identifier, StringComparison.OrdinalIgnoreCase) == true;
    }
}
