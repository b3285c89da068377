/*
 * Backs the device management screen by combining a flyout bar, a tag tree and a device list, and
 * by creating the device commands that the list shares. The constructor fills the flyout bar from
 * the provider. It then builds the device list with column visibility read from the parameters.
 * Last, it creates the commands and copies them onto the proxy so the list can invoke them.
 * Selections in the tag tree reach the device list only between Subscribe and Unsubscribe, and
 * callers must pair these calls to avoid duplicate or lingering handlers.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.Hyperlink.Commands;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Management.Certificates.Commands;
using Client.Management.DeviceManagement.Flyout;
using Client.Management.DeviceManagement.List;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.Tags;

#endregion

namespace Client.Management.DeviceManagement;

public class ManagementViewModel : ViewModelBase
{
    public ManagementViewModel(
        ICameraManagementControlViewModelParameters parameters,
        DeviceListCommandsProxy deviceListCommandsProxy,
        ICameraManagementFlyoutProvider flyoutProvider,
        IFlyoutBarViewModel flyoutBarViewModel,
        ITagsControlViewModel tagsControlViewModel,
        WebHyperlinkCommand webHyperlinkCommand)
    {
        FlyoutBarViewModel = flyoutBarViewModel;
        // AddRange appends, so any flyouts the bar already held are kept alongside the provider's
        // ones.
        FlyoutBarViewModel.WorkspaceFlyouts.AddRange(flyoutProvider.Provide());

        // The device list is created here rather than injected, and its four column flags are
        // copied once from the parameters; for example, the ACS parameters make all four columns
        // visible.
        DevicesViewModel = new DeviceListControlViewModel(parameters.IsCameraNamesColumnVisible, parameters.IsManufacturerColumnVisible, parameters.IsHttpsColumnVisible, parameters.IsDotxColumnVisible);

        TagsViewModel = tagsControlViewModel;

        WebHyperlinkCommand = webHyperlinkCommand;

        // Must follow the WebHyperlinkCommand assignment, because CreateCommands copies that
        // property onto the proxy; called earlier, the proxy would receive null.
        CreateCommands(deviceListCommandsProxy);
    }

    public ITagsControlViewModel TagsViewModel { get; }

    public DeviceListControlViewModel DevicesViewModel { get; }

    public IFlyoutBarViewModel FlyoutBarViewModel { get; }

    public ICommand WebHyperlinkCommand { get; private set; }

    public ICommand CredentialsMismatchCommand { get; private set; }

    public ICommand HandleBruteForceProtectionCommand { get; private set; }

    public ICommand CreateRootCommand { get; private set; }

    public ICommand TagCommand { get; private set; }
    public ICommand UntagCommand { get; private set; }

    public ICommand SwitchFromHttpsToHttpCommand { get; private set; }
    public ICommand SwitchFromHttpToHttpsCommand { get; private set; }
    public ICommand SwitchFromHostnameToIpCommand { get; private set; }
    public ICommand SetHttpsConfigurationCommand { get; private set; }

    /// <summary>
    /// Each call attaches another set of handlers, so two calls without an Unsubscribe in between
    /// would refresh the device list twice per tag selection.
    /// </summary>
    public void Subscribe()
    {
        TagsViewModel.AllCamerasNodeSelected += OnAllCamerasNodeSelected;
        TagsViewModel.WarningNodeSelected += OnWarningNodeSelected;
        TagsViewModel.CustomNodeSelected += OnCustomNodeSelected;
    }

    public void Unsubscribe()
    {
        TagsViewModel.AllCamerasNodeSelected -= OnAllCamerasNodeSelected;
        TagsViewModel.WarningNodeSelected -= OnWarningNodeSelected;
        TagsViewModel.CustomNodeSelected -= OnCustomNodeSelected;
    }

    #region Private

    private void CreateCommands(DeviceListCommandsProxy deviceListCommandsProxy)
    {
        CredentialsMismatchCommand = new CredentialsMismatchCommand(this);
        HandleBruteForceProtectionCommand = new HandleBruteForceProtectionCommand(this);
        CreateRootCommand = new CreateRootCommand(this);
        SwitchFromHttpsToHttpCommand = new SwitchFromHttpsToHttpCommand(this);
        SwitchFromHttpToHttpsCommand = new SwitchFromHttpToHttpsCommand(this);
        SwitchFromHostnameToIpCommand = new SwitchFromHostnameToIpCommand(this);
        SetHttpsConfigurationCommand = new SetHttpsConfigurationCommand(this);
        // The lambdas read the selected devices and the tag tree when the command runs, not here,
        // so later selection changes are seen.
        TagCommand = new TagCommand(this, () => DevicesViewModel.Devices.SelectedDevices, () => TagsViewModel.NodeViewModel.TagsNodeModel.Children);
        // When no tag node is selected, SelectedNode is null and the command receives null tag
        // ids.
        UntagCommand = new UntagCommand(this, () => DevicesViewModel.Devices.SelectedDevices, () => TagsViewModel.SelectedNode?.Node.TagIds);
        deviceListCommandsProxy.WebHyperlinkCommand = WebHyperlinkCommand;
        deviceListCommandsProxy.CredentialsMismatchCommand = CredentialsMismatchCommand;
        deviceListCommandsProxy.HandleBruteForceProtectionCommand = HandleBruteForceProtectionCommand;
        deviceListCommandsProxy.CreateRootCommand = CreateRootCommand;
        deviceListCommandsProxy.TagCommand = TagCommand;
        deviceListCommandsProxy.UntagCommand = UntagCommand;
        deviceListCommandsProxy.SetHttpsConfigurationCommand = SetHttpsConfigurationCommand;
        // The three HTTP and hostname commands are stored on the proxy under different names:
        // AllowHttp, AllowHttps and OverrideEnforceHostname.
        deviceListCommandsProxy.AllowHttpCommand = SwitchFromHttpsToHttpCommand;
        deviceListCommandsProxy.AllowHttpsCommand = SwitchFromHttpToHttpsCommand;
        deviceListCommandsProxy.OverrideEnforceHostnameCommand = SwitchFromHostnameToIpCommand;
    }

    /// <summary>
    /// Limits the list to the device ids carried by the selected custom node, labelled with that
    /// node's name.
    /// </summary>
    private void OnCustomNodeSelected(object sender, CustomNodeSelectedEventArgs e)
    {
        DevicesViewModel.ShowDevices(e.Name, e.DeviceIds);
    }

    private void OnWarningNodeSelected(object sender, EventArgs e)
    {
        DevicesViewModel.ShowDevicesWithWarnings();
    }

    private void OnAllCamerasNodeSelected(object sender, EventArgs e)
    {
        DevicesViewModel.ShowAllDevices();
    }

    #endregion
}
