/*
 * Opens the add-user dialog for the selected devices and then adds the entered user to each
 * compatible device that lacks that name. Execute takes the device kind as a bool and starts the
 * async flow, which fetches the current users and, for non-ONVIF devices only, PTZ availability.
 * From those users it derives which names are taken, which are forbidden, the shortest allowed
 * password and the combined password policies, all of which feed the dialog. Name matching is
 * case-insensitive under the current culture throughout.
 */
using Client.Management.Common.InvalidDevices;
using Client.Management.DevicePassword.Internal;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DevicePassword;

public class AddUserCommand : UserNameCommandBase
{
    private readonly IDeviceUserService deviceUserService;

    /// <summary>
    /// Resolves the view and user services from the service locator and forwards to the injectable
    /// constructor.
    /// </summary>
    public AddUserCommand(ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices, IEnumerable<InvalidDeviceViewModel> invalidDevices) : this(
    ServiceLocator.Get<IViewService>(), ServiceLocator.Get<IDeviceUserService>(), owner, selectedDevices, invalidDevices)
    {
    }

    public AddUserCommand(IViewService viewService, IDeviceUserService deviceUserService, ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices, IEnumerable<InvalidDeviceViewModel> invalidDevices) : base(viewService, owner, selectedDevices, invalidDevices)
    {
        this.deviceUserService = deviceUserService;
    }

    public override void Execute(object parameter)
    {
        bool isOnvifDevices;
        // The command parameter must be a boxed bool telling whether the selection is ONVIF
        // devices; any other value, including null, throws before any async work starts.
        if (parameter is bool b)
        {
            isOnvifDevices = b;
        }
        else
        {
            throw new ArgumentException("Device type undefined");
        }

        ExecuteAsync(isOnvifDevices).CrashOnFaulted();
    }

    private async Task ExecuteAsync(bool isOnvifDevices)
    {
        Log.Info("ControlEvent - Adding new user.");

        IList<IdDto> selectedDeviceIds = SelectedDevices().ToList();

        var devices = await this.deviceUserService.TryGetDeviceUsersAsync(Owner, selectedDeviceIds);
        // Stays empty for ONVIF devices, so the dialog's PTZ flag is false for them.
        IReadOnlyList<bool> ptzAvailable = new List<bool>();
        if (!isOnvifDevices)
        {
            ptzAvailable = await this.deviceUserService.IsPtzAvailableAsync(Owner, selectedDeviceIds);
        }
        if (devices != null && devices.Any())
        {
            var existingUserNames = GetDistinctUsernames(devices);
            var prohibitedUserNames = GetProhibitedUserNames(devices);
            // Policies are OR-ed together starting from Default, so the dialog sees every policy
            // flag that at least one device reports.
            PasswordPolicies supportedPasswordPolicies = devices.Select(d => d.PasswordPolicies).Aggregate(PasswordPolicies.Default, (current, policy) => current | policy);
            var compatibleDevices = FilterIncompatiblePasswordPolicies(devices);
            bool showInvalidDevices = ShowInvalidDevices(compatibleDevices.Any());

            // A false result from the base class ends the command without showing the dialog.
            if (!showInvalidDevices)
            {
                return;
            }

            // The password length limit is the smallest maximum among compatible devices, so one
            // password fits all of them.
            var addUserViewModel = new AddUserDialogViewModel(existingUserNames, prohibitedUserNames, compatibleDevices.Min(device => device.MaxPasswordLength), supportedPasswordPolicies, ptzAvailable.Contains(true), isOnvifDevices);
            var dialogResult = ViewService.ShowDialog<AddUserDialog>(Owner, addUserViewModel);

            if (dialogResult.GetValueOrDefault())
            {
                var user = new UserDto(addUserViewModel.Name, addUserViewModel.SelectedRole.Role, addUserViewModel.IsControllingPtz, false, false, addUserViewModel.Password);
                // Devices that already have a user with this name (case-insensitively) are left
                // out rather than overwritten.
                var compatibleDeviceIds = compatibleDevices.Where(device => !UserExists(device.Users, user.UserName))
                                                           .Select(device => new IdDto(device.ServerId, device.Id!.Value));

                await this.deviceUserService.AddUserAsync(Owner, compatibleDeviceIds, user);
            }
        }
    }

    private static bool UserExists(IList<UserDto> existingUsers, string userName)
    {
        return existingUsers.Any(user => UserNameEquals(user.UserName, userName));
    }

    /// <summary>
    /// Forbids only names present on every device; e.g. users {admin, op} and {Admin, viewer}
    /// forbid just "admin", since "op" and "viewer" can still be added where missing.
    /// </summary>
    private static IEnumerable<string> GetProhibitedUserNames(IEnumerable<DeviceUsersDto> devices)
    {
        return GetDistinctUsernames(devices)
               .Where(existingUserName => devices.All(device => device.Users.Any(user => UserNameEquals(user.UserName, existingUserName))));
    }

    private static bool UserNameEquals(string userNameX, string userNameY)
    {
        return string.Compare(userNameX, userNameY, true, System.Globalization.CultureInfo.CurrentCulture) == 0;
    }
}
