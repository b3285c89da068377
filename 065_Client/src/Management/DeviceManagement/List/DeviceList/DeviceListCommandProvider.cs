/*
 * Hands out the device-list commands, each built for a given device selection. One factory
 * delegate per command kind is injected through the constructor and kept in a readonly field. Each
 * public method calls its factory with the caller's DeviceSelectionCommandParameters and returns
 * the result typed as ICommand, so callers never see a concrete command type. The class holds no
 * other state and does no checks of its own, so what a returned command does with the selection is
 * decided by the command type and the factory that builds it.
 */
using System;
using System.Windows.Input;
using Client.Management.Acap;
using Client.Management.Certificates.Commands;
using Client.Management.CollectData;
using Client.Management.DeviceConfiguration;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.Firmware;
using Client.Management.Restart;
using Client.Management.SetConfiguration.Private;

namespace Client.Management.DeviceManagement.List.DeviceList;

internal class DeviceListCommandProvider : IDeviceListCommandProvider
{
    /// <summary>
    /// Each field is a factory that takes the selection parameters. Some produce concrete command
    /// classes and others produce interfaces such as IRestartCommand, and every produced type must
    /// convert to ICommand for the matching Provide method to compile.
    /// </summary>
    private readonly Func<DeviceSelectionCommandParameters, ReplaceDeviceCommand> replaceDeviceProvider;
    private readonly Func<DeviceSelectionCommandParameters, AssignIPCommand> assignIPProvider;
    private readonly Func<DeviceSelectionCommandParameters, ReloadCommand> reloadProvider;
    private readonly Func<DeviceSelectionCommandParameters, IRestartCommand> restartProvider;
    private readonly Func<DeviceSelectionCommandParameters, FactoryResetCommand> factoryResetProvider;
    private readonly Func<DeviceSelectionCommandParameters, SetPasswordCommand> setPasswordProvider;
    private readonly Func<DeviceSelectionCommandParameters, AddUserCommand> addUserProvider;
    private readonly Func<DeviceSelectionCommandParameters, RemoveUserCommand> removeUserProvider;
    private readonly Func<DeviceSelectionCommandParameters, ListUsersCommand> listUsersProvider;
    private readonly Func<DeviceSelectionCommandParameters, IUpgradeFirmwareCommand> upgradeFirmwareProvider;
    private readonly Func<DeviceSelectionCommandParameters, ICollectDataCommand> collectDataProvider;
    private readonly Func<DeviceSelectionCommandParameters, IInstallApplicationCommand> acapProvider;
    private readonly Func<DeviceSelectionCommandParameters, ISaveConfigurationCommand> saveConfigurationProvider;
    private readonly Func<DeviceSelectionCommandParameters, IDeviceConfigurationCommand> deviceConfigProvider;
    /// <summary>
    /// The Dot1X and HTTPS toggles each have one factory serving both enabling and disabling, and
    /// nothing in this class picks the direction.
    /// </summary>
    private readonly Func<DeviceSelectionCommandParameters, Dot1XEnableOrDisableCommand> dot1XEnableProvider;
    private readonly Func<DeviceSelectionCommandParameters, HttpsEnableOrDisableCommand> httpsEnableProvider;
    /// <summary>
    /// Builds ViewCertificatesCommand instances; ProvideViewCertificatesCommand is the method that
    /// calls it.
    /// </summary>
    private readonly Func<DeviceSelectionCommandParameters, ViewCertificatesCommand> deleteCertProvider;
    private readonly Func<DeviceSelectionCommandParameters, SwitchCommunicationModeToIpCommand> switchCommunicationModeToIpProvider;
    private readonly Func<DeviceSelectionCommandParameters, SwitchCommunicationModeToHostnameCommand> switchCommunicationModeToHostnameProvider;
    private readonly Func<DeviceSelectionCommandParameters, ChangeConnectionInformationCommand> changeConnectionInformationProvider;
    private readonly Func<DeviceSelectionCommandParameters, ChangeConnectionCredentialsCommand> changeConnectionCredentialsProvider;
    private readonly Func<DeviceSelectionCommandParameters, ISetConfigurationCommand> setConfigurationAdvancedProvider;

    /// <summary>
    /// Parameters arrive in a different order from the field declarations, but every parameter has
    /// a distinct Func type. Passing two of them in swapped positions therefore does not compile,
    /// and resolution by type cannot confuse them. Adding a command means adding a parameter, a
    /// field and a Provide method together.
    /// </summary>
    public DeviceListCommandProvider(Func<DeviceSelectionCommandParameters, AssignIPCommand> assignIPProvider,
        Func<DeviceSelectionCommandParameters, ReloadCommand> reloadProvider,
        Func<DeviceSelectionCommandParameters, IRestartCommand> restartProvider,
        Func<DeviceSelectionCommandParameters, FactoryResetCommand> factoryResetProvider,
        Func<DeviceSelectionCommandParameters, SetPasswordCommand> setPasswordProvider,
        Func<DeviceSelectionCommandParameters, AddUserCommand> addUserProvider,
        Func<DeviceSelectionCommandParameters, RemoveUserCommand> removeUserProvider,
        Func<DeviceSelectionCommandParameters, ListUsersCommand> listUsersProvider,
        Func<DeviceSelectionCommandParameters, IUpgradeFirmwareCommand> upgradeFirmwareProvider,
        Func<DeviceSelectionCommandParameters, IInstallApplicationCommand> acapProvider,
        Func<DeviceSelectionCommandParameters, ISaveConfigurationCommand> saveConfigurationProvider,
        Func<DeviceSelectionCommandParameters, IDeviceConfigurationCommand> deviceConfigProvider,
        Func<DeviceSelectionCommandParameters, Dot1XEnableOrDisableCommand> dot1XEnableProvider,
        Func<DeviceSelectionCommandParameters, ICollectDataCommand> collectDataProvider,
        Func<DeviceSelectionCommandParameters, HttpsEnableOrDisableCommand> httpsEnableProvider,
        Func<DeviceSelectionCommandParameters, ViewCertificatesCommand> deleteCertProvider,
        Func<DeviceSelectionCommandParameters, SwitchCommunicationModeToIpCommand> switchCommunicationModeToIpProvider,
        Func<DeviceSelectionCommandParameters, SwitchCommunicationModeToHostnameCommand> switchCommunicationModeToHostnameProvider,
        Func<DeviceSelectionCommandParameters, ReplaceDeviceCommand> replaceDeviceProvider,
        Func<DeviceSelectionCommandParameters, ChangeConnectionInformationCommand> changeConnectionInformationProvider,
        Func<DeviceSelectionCommandParameters, ChangeConnectionCredentialsCommand> changeConnectionCredentialsProvider,
        Func<DeviceSelectionCommandParameters, ISetConfigurationCommand> setConfigurationAdvancedProvider)
    {
        // Values are stored without a null check, so a null factory surfaces only later, as a
        // NullReferenceException when its Provide method is invoked.
        this.assignIPProvider = assignIPProvider;
        this.reloadProvider = reloadProvider;
        this.restartProvider = restartProvider;
        this.factoryResetProvider = factoryResetProvider;
        this.setPasswordProvider = setPasswordProvider;
        this.addUserProvider = addUserProvider;
        this.removeUserProvider = removeUserProvider;
        this.listUsersProvider = listUsersProvider;
        this.upgradeFirmwareProvider = upgradeFirmwareProvider;
        this.acapProvider = acapProvider;
        this.saveConfigurationProvider = saveConfigurationProvider;
        this.deviceConfigProvider = deviceConfigProvider;
        this.dot1XEnableProvider = dot1XEnableProvider;
        this.collectDataProvider = collectDataProvider;
        this.httpsEnableProvider = httpsEnableProvider;
        this.deleteCertProvider = deleteCertProvider;
        this.switchCommunicationModeToIpProvider = switchCommunicationModeToIpProvider;
        this.switchCommunicationModeToHostnameProvider = switchCommunicationModeToHostnameProvider;
        this.replaceDeviceProvider = replaceDeviceProvider;
        this.changeConnectionInformationProvider = changeConnectionInformationProvider;
        this.changeConnectionCredentialsProvider = changeConnectionCredentialsProvider;
        this.setConfigurationAdvancedProvider = setConfigurationAdvancedProvider;
    }

    /// <summary>
    /// Each Provide method is a single delegate call that forwards the parameters unchanged and
    /// neither caches nor reuses a result. Whether two calls give the same command object depends
    /// on the factory.
    /// </summary>
    public ICommand ProvideReplaceDeviceCommand(DeviceSelectionCommandParameters parameters)
    {
        return replaceDeviceProvider(parameters);
    }

    public ICommand ProvideAssignIPCommand(DeviceSelectionCommandParameters parameters)
    {
        return assignIPProvider(parameters);
    }

    public ICommand ProvideReloadCommand(DeviceSelectionCommandParameters parameters)
    {
        return reloadProvider(parameters);
    }

    /// <summary>
    /// Returning IRestartCommand as ICommand compiles only because that interface derives from
    /// ICommand, and the same holds for the other interface-typed factories.
    /// </summary>
    public ICommand ProvideRestartCommand(DeviceSelectionCommandParameters parameters)
    {
        return restartProvider(parameters);
    }

    public ICommand ProvideFactoryResetCommand(DeviceSelectionCommandParameters parameters)
    {
        return factoryResetProvider(parameters);
    }

    public ICommand ProvideSetPasswordCommand(DeviceSelectionCommandParameters parameters)
    {
        return setPasswordProvider(parameters);
    }

    public ICommand ProvideAddUserCommand(DeviceSelectionCommandParameters parameters)
    {
        return addUserProvider(parameters);
    }

    public ICommand ProvideRemoveUserCommand(DeviceSelectionCommandParameters parameters)
    {
        return removeUserProvider(parameters);
    }

    public ICommand ProvideListUsersCommand(DeviceSelectionCommandParameters parameters)
    {
        return listUsersProvider(parameters);
    }

    /// <summary>
    /// The firmware upgrade command is exposed under the shorter name ProvideUpgradeCommand and
    /// comes from upgradeFirmwareProvider.
    /// </summary>
    public ICommand ProvideUpgradeCommand(DeviceSelectionCommandParameters parameters)
    {
        return upgradeFirmwareProvider(parameters);
    }

    /// <summary>
    /// Uses acapProvider, the factory typed for IInstallApplicationCommand.
    /// </summary>
    public ICommand ProvideInstallApplicationCommand(DeviceSelectionCommandParameters parameters)
    {
        return acapProvider(parameters);
    }

    public ICommand ProvideSaveConfigurationCommand(DeviceSelectionCommandParameters parameters)
    {
        return saveConfigurationProvider(parameters);
    }

    /// <summary>
    /// Backed by setConfigurationAdvancedProvider, the last constructor parameter, which yields an
    /// ISetConfigurationCommand.
    /// </summary>
    public ICommand ProvideSetConfigurationAdvancedCommand(DeviceSelectionCommandParameters parameters)
    {
        return setConfigurationAdvancedProvider(parameters);
    }

    public ICommand ProvideDeviceConfigurationCommand(DeviceSelectionCommandParameters parameters)
    {
        return deviceConfigProvider(parameters);
    }

    public ICommand ProvideDot1XEnableOrDisableCommand(DeviceSelectionCommandParameters parameters)
    {
        return dot1XEnableProvider(parameters);
    }

    /// <summary>
    /// Unlike its siblings this method has no Provide prefix, yet it still returns a single command
    /// from collectDataProvider for the given selection, not a collection.
    /// </summary>
    public ICommand CollectDataCommands(DeviceSelectionCommandParameters parameters)
    {
        return collectDataProvider(parameters);
    }

    public ICommand ProvideHttpsEnableOrDisableCommand(DeviceSelectionCommandParameters parameters)
    {
        return httpsEnableProvider(parameters);
    }

    /// <summary>
    /// Calls deleteCertProvider, whose factory builds ViewCertificatesCommand.
    /// </summary>
    public ICommand ProvideViewCertificatesCommand(DeviceSelectionCommandParameters parameters)
    {
        return deleteCertProvider(parameters);
    }

    /// <summary>
    /// Switching to IP and switching to hostname use separate factories and commands, and each call
    /// builds only the one for its direction.
    /// </summary>
    public ICommand ProvideSwitchCommunicationModeToIpCommand(DeviceSelectionCommandParameters parameters)
    {
        return switchCommunicationModeToIpProvider(parameters);
    }

    public ICommand ProvideSwitchCommunicationModeToHostnameCommand(DeviceSelectionCommandParameters parameters)
    {
        return switchCommunicationModeToHostnameProvider(parameters);
    }

    public ICommand ProvideChangeConnectionInformationCommand(DeviceSelectionCommandParameters parameters)
    {
        return changeConnectionInformationProvider(parameters);
    }

    /// <summary>
    /// As with every method here, an exception thrown by the factory reaches the caller unchanged,
    /// since nothing in this class catches.
    /// </summary>
    public ICommand ProvideChangeConnectionCredentialsCommand(DeviceSelectionCommandParameters parameters)
    {
        return changeConnectionCredentialsProvider(parameters);
    }
}
