/*
 * Shared base for commands on device users. It gathers user names across the selected devices,
 * flags how each name is used, and tracks devices that cannot take part.
 * FilterIncompatiblePasswordPolicies can add entries to InvalidDevices, so it must run before
 * ShowInvalidDevices for those devices to be listed.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using Client.Common.Network;
using Client.Common.UI.Dialogs.Credentials;
using Client.Management.Common.InvalidDevices;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.UserHandling;

#endregion

namespace Client.Management.DevicePassword.Internal;

public abstract class UserNameCommandBase : CommandBase
{
    private readonly IInvalidDeviceService invalidDeviceService;

    protected UserNameCommandBase(IViewService viewService, ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices, IEnumerable<InvalidDeviceViewModel> invalidDevices)
        : base(viewService, owner, selectedDevices)
    {
        InvalidDevices = invalidDevices;
        // The invalid-device service is resolved from the service locator rather than passed to
        // the constructor.
        invalidDeviceService = ServiceLocator.Get<IInvalidDeviceService>();
    }

    protected IEnumerable<InvalidDeviceViewModel> InvalidDevices { get; private set; }

    protected bool ShowInvalidDevices(bool isCancellable)
    {
        // With no invalid devices, no dialog is shown and true is returned, so the caller goes on.
        if (InvalidDevices == null || !InvalidDevices.Any())
            return true;

        return invalidDeviceService.ShowInvalidDevices(Owner, InvalidDevices, isCancellable);
    }

    protected IList<DeviceUsersDto> FilterIncompatiblePasswordPolicies(IList<DeviceUsersDto> devices)
    {
        // Filtering happens only when at least one device has a password policy; then every device
        // with a maximum password length of 8 or less is removed, even one without a policy. For
        // example, lengths 8 and 16 with one policy device leave only the 16.
        if (devices.Any(d => d.PasswordPolicies != PasswordPolicies.None))
        {
            var invalidPasswordPolicyDevices = devices.Where(d => d.MaxPasswordLength <= 8).ToList();
            if (invalidPasswordPolicyDevices.Count == 0)
                return devices;

            // Existing invalid devices are copied into a new list, and null becomes an empty list,
            // before the rejected devices are appended.
            var invalidDevicesList = InvalidDevices?.ToList() ?? [];
            invalidDevicesList.AddRange(invalidPasswordPolicyDevices.Select(d => new InvalidDeviceViewModel(new Address(d.Address), d.MacAddress, Resources.InvalidDevicesDialog_IncompatiblePasswordPolicy)));
            InvalidDevices = invalidDevicesList;
            // Except is a set operation, so duplicate DTOs among the kept devices also appear only
            // once.
            return devices.Except(invalidPasswordPolicyDevices).ToList();
        }

        return devices;
    }

    protected static IEnumerable<string> GetDistinctUsernames(IEnumerable<DeviceUsersDto> devices)
    {
        // Flattens every device's users into names and removes repeats with default,
        // case-sensitive string equality.
        return devices.SelectMany(device => device.Users, (_, user) => user.UserName).Distinct();
    }

    protected static IEnumerable<UserNameViewModel> CreateViewModels(IEnumerable<DeviceUsersDto> devices, IEnumerable<string> usernames)
    {
        return usernames.Select(username => new UserNameViewModel(
            username,
            IsUsedByDifferentOrInvalidDevices(username, devices),
            IsUsedByServer(username, devices),
            IsUsedByTelvonexRecorder(username, devices)));
    }

    protected static IEnumerable<IdDto> GetDevicesWithUser(IEnumerable<DeviceUsersDto> devices, string username)
    {
        return devices.Where(device => device.Users.Any(user => user.UserName == username))
            .Select(device => new IdDto(device.ServerId, device.Id!.Value));
    }

    private static bool IsUsedByDifferentOrInvalidDevices(string username, IEnumerable<DeviceUsersDto> devices)
    {
        // True when at least one device lacks the user; for example, a user found on 2 of 3
        // devices gives true.
        return !devices.All(device => device.Users.Any(user => user.UserName == username));
    }

    private static bool IsUsedByServer(string username, IEnumerable<DeviceUsersDto> devices)
    {
        return devices.Any(device => device.Users.Any(user => user.UserName == username && user.IsUsedByServer));
    }

    private static bool IsUsedByTelvonexRecorder(string username, IEnumerable<DeviceUsersDto> devices)
    {
        return devices.Any(device => device.Users.Any(user => user.UserName == username && user.IsUsedByTelvonexRecorder));
    }
}
