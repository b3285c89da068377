using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Management.DevicePassword.Internal;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Common.UI.Dialogs.Credentials;

/// <summary>
/// The user and the new password to set on one or more devices. The password may be at most
/// MaxPasswordLength characters; PasswordPolicies are the policies the devices ask for.
/// </summary>
public class SetCredentialsDialogViewModel : DialogViewModelBase
{
    public SetCredentialsDialogViewModel(IEnumerable<UserNameViewModel> users,
                                         int maxPasswordLength,
                                         bool isUserSettable = true,
                                         PasswordPolicies passwordPolicies = PasswordPolicies.None,
                                         bool isUpdatingMultipleDevices = false)
    {
        Users = users.ToList();
        MaxPasswordLength = maxPasswordLength;
        IsUserSettable = isUserSettable;
        PasswordPolicies = passwordPolicies;
        SelectedUser = Users.FirstOrDefault();
        IsUserSelectionEnabled = true;
        // The "all devices" choice is offered only when several devices get the credentials.
        UpdateAllCheckboxVisibility = isUpdatingMultipleDevices ? Visibility.Visible : Visibility.Collapsed;
    }

    public IReadOnlyList<UserNameViewModel> Users { get; }

    public int MaxPasswordLength { get; }

    /// <summary>
    /// False when only users the devices already have can be chosen.
    /// </summary>
    public bool IsUserSettable { get; }

    public PasswordPolicies PasswordPolicies { get; }

    public UserNameViewModel SelectedUser
    {
        get => Get<UserNameViewModel>();
        set => Set(value);
    }

    public string Password
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool IsUserSelectionEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public Visibility UpdateAllCheckboxVisibility
    {
        get => Get<Visibility>();
        set => Set(value);
    }

    /// <summary>
    /// Whether every device that needs credentials gets them, not only the selected one.
    /// </summary>
    public bool IsUpdatingAllDevices
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// A user is chosen and the password is given and not too long.
    /// </summary>
    public bool CanApply => SelectedUser != null && !string.IsNullOrEmpty(Password) && Password.Length <= MaxPasswordLength;
}
