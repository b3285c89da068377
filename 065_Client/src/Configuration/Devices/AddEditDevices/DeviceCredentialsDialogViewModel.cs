/*
 * Holds the user name and password entered in a device credentials dialog, along with fixed flags
 * that choose which notes and options it shows. The constructor works out the visibilities once,
 * from the device's network status and the caller's switches. The brute-force note appears only
 * for BruteForceDetected.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices
{
    public class DeviceCredentialsDialogViewModel : DialogViewModelBase
    {
        public DeviceCredentialsDialogViewModel(NetworkStatus deviceStatus, bool isInsecureDevice = false, bool showUseOnAllDevices = false)
        {
            DeviceStatus = deviceStatus;
            InsecureVisibility = isInsecureDevice ? Visibility.Visible : Visibility.Collapsed;
            UseOnAllDevicesVisibility = showUseOnAllDevices ? Visibility.Visible : Visibility.Collapsed;
            BruteForceVisibility = deviceStatus == NetworkStatus.BruteForceDetected ? Visibility.Visible : Visibility.Collapsed;

            // Validators are registered first. Password then starts as an empty string rather than
            // null.
            ConfigureValidators();

            Password = string.Empty;
        }

        /// <summary>
        /// For the add and edit commands, which know no network status: no brute-force note.
        /// </summary>
        public DeviceCredentialsDialogViewModel(bool isInsecureDevice, bool showUseOnAllDevices = false)
            : this(NetworkStatus.Unknown, isInsecureDevice, showUseOnAllDevices)
        {
        }

        /// <summary>
        /// Kept for binding; BruteForceVisibility is already derived from it.
        /// </summary>
        public NetworkStatus DeviceStatus { get; }

        public Visibility InsecureVisibility { get; }

        public Visibility BruteForceVisibility { get; }

        public Visibility UseOnAllDevicesVisibility { get => Get<Visibility>(); private set => Set(value); }

        /// <summary>
        /// The user's choice to apply these credentials to all devices. Its option is visible only
        /// when showUseOnAllDevices was true.
        /// </summary>
        public bool UseOnAllDevices { get => Get<bool>(); set => Set(value); }


        public string UserName
        {
            get => Get<string>();
            set
            {
                Set(value);
                Password = string.Empty; // no re-use of password from other user
            }
        }

        public string Password { get => Get<string>(); set => Set(value); }

        private void ConfigureValidators()
        {
            // The user name follows the shared user name rule, and a password must be entered.
            RegisterValidators(() => UserName, new Common.UI.ValidationRules.UserNameValidator());
            RegisterValidators(() => Password, new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword));
        }
    }
}
