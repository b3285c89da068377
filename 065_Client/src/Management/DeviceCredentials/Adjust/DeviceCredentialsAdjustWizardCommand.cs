/*
 * Opens a credentials wizard over the cached devices and, if the user confirms it, runs the chosen
 * user action on them. Execute builds a fresh WizardState from the device cache and starts a
 * background fetch of existing users that later fills WizardState.FetchedDeviceData. It then shows
 * the dialog modally and passes the state to ExecuteAsync on a confirmed result. ExecuteAsync
 * branches on MethodType and ActionType. List mode hands the selected online devices to a
 * per-action command. File mode turns each entry of DevicesToOperateOn into a DTO and sends the
 * batch to the user or password service.
 */
namespace Client.Management.DeviceCredentials.Adjust
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Management.Common.InvalidDevices;
    using Client.Management.DeviceCredentials.Adjust.Private.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Management.DeviceManagement.List.DeviceList.Commands;
    using Client.Management.DevicePassword;
    using Client.Management.DevicePassword.Internal;

using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.UserHandling;

/// <summary>
/// Represents the command used to activate the device credentials adjust wizard.
/// </summary>
internal class DeviceCredentialsAdjustWizardCommand : DeviceSelectionWithoutErrorsCommandBase, IDeviceCredentialsAdjustWizardCommand
{
    /// <summary>
    /// Builds the dialog view model for a given WizardState; it is called once per Execute, after
    /// the user fetch has been started.
    /// </summary>
    private readonly System.Func<WizardState, IWizardDialogViewModel> wizardDialogViewModelProvider;
    private readonly IDeviceCache deviceCache;
    /// <summary>
    /// Decides which cached devices are included in the user fetch, through SupportsUserManagement.
    /// </summary>
    private readonly IInvalidDeviceService invalidDeviceService;
    private readonly WindowsClientApi.DeviceHandling.UserHandling.IDeviceUserFacade deviceUserFacade;
    private readonly IDeviceUserService deviceUserService;

    /// <summary>
    /// Used only by the file-based SetPassword path; the list-based SetPassword path goes through
    /// SetPasswordCommand instead.
    /// </summary>
    private readonly ISetPasswordService setPasswordService;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceCredentialsAdjustWizardCommand" /> class.
    /// </summary>
    /// <param name="viewService">A <see cref="IViewService" /> intance used to display windows and dialogs.</param>
    /// <param name="generalUserSettings">The general user settings object.</param>
    /// <param name="wizardDialogViewModelProvider">The wizard dialog view model provider.</param>
    /// <param name="deviceSelectionParameters">A <see cref="DeviceSelectionCommandParameters" /> instance used to distinguish what objects should be returned as selected.</param>
    /// <param name="deviceCache">A  <see cref="IDeviceCache" />  instance used to retrieve the selected devices from.</param>
    /// <param name="invalidDeviceService"> The invalid device service</param>
    /// <param name="deviceUserFacade">The device password facade</param>
    /// <param name="deviceUserService">A <see cref="IDeviceUserService" />.</param>
    /// <param name="setPasswordService">The set password service.</param>
    public DeviceCredentialsAdjustWizardCommand(
        IViewService viewService,
        IGeneralUserSettings generalUserSettings,
        Func<WizardState, IWizardDialogViewModel> wizardDialogViewModelProvider,
        DeviceSelectionCommandParameters deviceSelectionParameters,
        IDeviceCache deviceCache,
        IInvalidDeviceService invalidDeviceService,
        IDeviceUserFacade deviceUserFacade,
        IDeviceUserService deviceUserService,
        ISetPasswordService setPasswordService)
        : base(viewService, generalUserSettings, deviceSelectionParameters)
    {
        this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;
        this.deviceCache = deviceCache;
        this.invalidDeviceService = invalidDeviceService;
        this.deviceUserFacade = deviceUserFacade;
        this.deviceUserService = deviceUserService;
        this.setPasswordService = setPasswordService;
    }

    /// <inheritdoc />
    public override bool CanExecute(object parameter)
    {
        // Selection is not checked here; devices are filtered later, by online status in
        // ExecuteAsync and by API mode, status and user management support in
        // FetchListOfUsersForDevices.
        return true;
    }

    /// <inheritdoc />
    public override void Execute(object parameter)
    {
        // A new state per run, so nothing entered in an earlier wizard session carries over.
        var wizardState = new WizardState(this.deviceCache);

        // The fetch is started but not awaited, so the dialog can open before the users arrive. It
        // must run on the UI thread so that the captured SynchronizationContext can post the
        // result back.
        this.FetchListOfUsersForDevices(wizardState);

        var wizardDialogViewModel = this.wizardDialogViewModelProvider(wizardState);
        // ShowDialog returns a nullable bool; only an explicit true continues, while false and
        // null both end the command.
        var result = this.ViewService.ShowDialog<WizardDialog>(this.Owner, wizardDialogViewModel);

        if (result == true)
        {
            // Not awaited, so Execute returns as soon as the action has been started; the task is
            // handed to FailOnFaulted instead of being observed here.
            this.ExecuteAsync(wizardState).FailOnFaulted();
        }
    }

    /// <summary>
    /// Executes the desired action
    /// </summary>
    /// <param name="wizardState">A <see cref="WizardState" /> object.</param>
    public async Task ExecuteAsync(WizardState wizardState)
    {
        // ListUsers always takes this path, whatever the MethodType; any other action takes it
        // only when MethodType is List. For example, AddUser with MethodType.File skips this
        // block.
        if (wizardState.ActionType == ActionType.ListUsers || wizardState.MethodType is MethodType.List)
        {
            // The query is lazy, so the online filter runs each time a command enumerates it
            // through its lambda. It is null only if the cache, Devices or SelectedDevices is
            // null; an empty selection still continues.
            var idDtos = wizardState.DeviceCache?.Devices?.SelectedDevices
                ?.Where(x => x.NetworkStatus is WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Online)
                .Select(x => x.DeviceId);

            if (idDtos == null)
            {
                return;
            }

            // Stays null for any ActionType that the switch does not handle, and then nothing
            // runs.
            ICommand listCommand = null;
            switch (wizardState.ActionType)
            {
                case ActionType.AddUser:
                      listCommand = new DevicePassword.AddUserCommand(
                            this.Owner,
                            () => idDtos, null);
                      break;
                case ActionType.RemoveUser:
                    listCommand = new DevicePassword.RemoveUserCommand(
                        this.Owner,
                        () => idDtos, null);
                    break;
                case ActionType.SetPassword:
                    listCommand = new DevicePassword.SetPasswordCommand(
                        this.Owner,
                        () => idDtos, null);
                    break;
                case ActionType.ListUsers:
                    listCommand = new DevicePassword.ListUsersCommand(
                        this.Owner,
                        () => idDtos);
                    break;
            }

            // Each command receives a null parameter and reads its devices through the lambda it
            // was given.
            listCommand?.Execute(null);
            return;
        }

        // In file mode each entry of DevicesToOperateOn already pairs a cached device with a user
        // name and a password.
        if (wizardState.MethodType == MethodType.File)
        {
            switch (wizardState.ActionType)
            {
                case ActionType.AddUser:
                    // An entry that is not a DeviceActionData falls back to the Administrator role
                    // with PTZ control off.
                    var addUsers = wizardState
                        .DevicesToOperateOn
                        .Select(
                            x => new UserAndDeviceIdDto(
                                x.DeviceDataFromCache.ServerId,
                                new UserDto(
                                    x.User,
                                    (x as DeviceActionData)?.UserRole ?? UserRole.Administrator,
                                    (x as DeviceActionData)?.IsControllingPtz ?? false,
                                    false,
                                    x.Password),
                                x.DeviceDataFromCache.Id))
                        .ToList();

                    // An empty list skips the service call entirely.
                    if (addUsers.Any())
                    {
                        await this.deviceUserService.AddUsersAsync(this.Owner, addUsers);
                    }

                    return;
                case ActionType.RemoveUser:
                    // Removal needs only the server id, the user name and the device id, so no
                    // role or password is sent.
                    var removeUsers = wizardState
                        .DevicesToOperateOn
                        .Select(
                            x => new UserNameAndDeviceIdDto(
                                x.DeviceDataFromCache.ServerId,
                                x.User,
                                x.DeviceDataFromCache.Id))
                        .ToList();

                    if (removeUsers.Any())
                    {
                        await this.deviceUserService.RemoveUsersAsync(this.Owner, removeUsers);
                    }

                    return;
                case ActionType.SetPassword:
                    // These DTOs have the same shape as the AddUser ones, but they go to the
                    // password service with CancellationToken.None and without the owner window.
                    var setPasswordResult = wizardState
                        .DevicesToOperateOn.Select(
                            x => new UserAndDeviceIdDto(
                                x.DeviceDataFromCache.ServerId,
                                new UserDto(
                                    x.User,
                                    (x as DeviceActionData)?.UserRole ?? UserRole.Administrator,
                                    (x as DeviceActionData)?.IsControllingPtz ?? false,
                                    false,
                                    x.Password),
                                x.DeviceDataFromCache.Id))
                        .ToList();

                    if (setPasswordResult.Any())
                    {
                        await this.setPasswordService.SetPasswordIndividualUsersAsync(
                            setPasswordResult,
                            CancellationToken.None);
                    }

                    return;
            }
        }
    }

    /// <summary>
    /// Picks the cached devices that have an id, use the device API, are online and support user
    /// management. It fetches their users in the background and stores, per device, the user names
    /// and the maximum password length for the wizard to use.
    /// </summary>
    private void FetchListOfUsersForDevices(WizardState wizardState)
    {
        // get the current synchronization context
        var synchronizationContext = SynchronizationContext.Current;

        // don't fetch users for non online devices
        var idDtos = this.deviceCache.Devices
            .Where(device => device.Device.Id.HasValue
                && device.Device.ApiMode is WindowsClientApi.DeviceHandling.Devices.ApiModeDto.DeviceApi
                && device.Device.NetworkStatus is WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Online
                && this.invalidDeviceService.SupportsUserManagement(device))
            .Select(device => new IdDto((Guid)device.ServerId, device.Device.Id.Value));

        // The returned task is only continued below, never awaited, so this method returns before
        // any users are known.
        var userPerDeviceFetchTask = this.GetUserPerDeviceFetchTaskAsync(idDtos);

        // when the task is finished, populate WizardState
        userPerDeviceFetchTask.ContinueWith(
            t =>
            {
                // if t.Result (the fetch result) is null then the fetch failed, users will not be shown in combo box
                if (t.Result == null)
                {
                    // Leaves FetchedDeviceData at whatever value the fresh WizardState has.
                    return;
                }

                // Keyed by server id plus device id. Results without a device id are skipped, and
                // a repeated key keeps the last entry, because the indexer overwrites where Add
                // would throw.
                var usersFetchedDeviceData = new Dictionary<IdDto, FetchedDeviceData>();
                foreach (var deviceUser in t.Result)
                {
                    if (!deviceUser.Id.HasValue)
                    {
                        continue;
                    }

                    var idDto = new IdDto(deviceUser.ServerId, deviceUser.Id.Value);
                    usersFetchedDeviceData[idDto] = new FetchedDeviceData
                    {
                        Users = deviceUser.Users.Select(x => x.UserName).ToList(),
                        MaxPasswordLength = deviceUser.MaxPasswordLength
                    };
                }

                // The dictionary is built on the continuation's thread, while the assignment is
                // posted to the context captured at the start, so the wizard state changes on that
                // context.
                synchronizationContext.Post(
                    o =>
                    {
                        wizardState.FetchedDeviceData = usersFetchedDeviceData;
                    },
                    null);
            });
    }

    private async Task<IList<DeviceUsersDto>> GetUserPerDeviceFetchTaskAsync(IEnumerable<IdDto> deviceIdDtos)
    {
        // Awaits the facade and returns its list unchanged; a null list is what the continuation
        // treats as a failed fetch.
        return await this.deviceUserFacade.GetUsersAsync(deviceIdDtos);
    }
}
}
