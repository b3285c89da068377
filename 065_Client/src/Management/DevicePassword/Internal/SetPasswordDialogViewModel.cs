/*
 * Backs a dialog where the user picks one user name and enters a device password twice. The
 * constructor copies the offered user names, may preselect one, and registers validators for the
 * selection, the password and its confirmation. Changing Password re-raises change notifications
 * for every property, so the confirmation check, which reads Password through a delegate, runs
 * again. Choosing a user shows a warning when that user is not present on all devices. OnOk asks
 * for confirmation before it accepts a password longer than the limit passed to the constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Client.Common.UI.ValidationRules;
using Client.Management.DevicePassword.Internal.Validators;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Management.DevicePassword.Internal
{
    public class SetPasswordDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;
        /// <summary>
        /// Limit checked only in OnOk; it has no effect on the MaxPasswordLength property, which is
        /// derived from the flag below.
        /// </summary>
        private readonly int maxPasswordLength;
        /// <summary>
        /// Decides whether MaxPasswordLength reports 64 or 8.
        /// </summary>
        private readonly bool containsMaxPasswordLengthsAboveEight;

        /// <summary>
        /// Creates a new dialog ViewModel.
        /// </summary>
        /// <param name="userNameViewModels">The enumerable of possible user names.</param>
        /// <param name="maxPasswordLength">The maximum password length.</param>
        /// <param name="containsMaxPasswordLengthsAboveEight">Indicated whether there are devices in this selection that supports 
        /// passwords longer than 8 characters</param>
        public SetPasswordDialogViewModel(
            IEnumerable<UserNameViewModel> userNameViewModels,
            int maxPasswordLength,
            bool containsMaxPasswordLengthsAboveEight = true
        ) : this(ServiceLocator.Get<IViewService>(), userNameViewModels, maxPasswordLength, containsMaxPasswordLengthsAboveEight)
        {
        }

        /// <summary>
        /// Creates a new dialog ViewModel.
        /// </summary>
        /// <param name="viewService">The default view service i.e. the currently active workspace.</param>
        /// <param name="userNameViewModels">The enumerable of possible user names.</param>
        /// <param name="maxPasswordLength">The maximum password length.</param>
        /// <param name="containsMaxPasswordLengthsAboveEight">Indicated whether there are devices in this selection that supports 
        /// passwords longer than 8 characters</param>
        public SetPasswordDialogViewModel(
            IViewService viewService,
            IEnumerable<UserNameViewModel> userNameViewModels,
            int maxPasswordLength, 
            bool containsMaxPasswordLengthsAboveEight = true
        )
        {
            Parameter.RequiresNotNull(viewService);
            Parameter.RequiresNotNull(userNameViewModels);
            // At least one user name is required; an empty sequence fails here.
            Parameter.Requires(userNameViewModels.Any());
            Parameter.Requires(maxPasswordLength > 0);

            this.viewService = viewService;
            this.maxPasswordLength = maxPasswordLength;
            this.containsMaxPasswordLengthsAboveEight = containsMaxPasswordLengthsAboveEight;

            Users = new ObservableCollection<UserNameViewModel>(userNameViewModels);
            IsShowingUserPresenceWarning = Visibility.Collapsed;

            // A user is preselected only when exactly one offered user is used by the server, and
            // then only if that user is present on all devices. Example: A (used by server,
            // missing on some devices) and B (not used by server) give a count of 1, but neither
            // matches, so SelectedUser stays null and the not-null validator reports it.
            if (Users.Count(u => u.IsUsedByServer) == 1)
            {
                SelectedUser = Users.FirstOrDefault(user => !user.IsNotPresentedOnAllDevices && user.IsUsedByServer);
            }

            ConfigureValidators();
        }

        public Visibility IsShowingUserPresenceWarning
        {
            get => Get<Visibility>();
            set => Set(value);
        }

        public ObservableCollection<UserNameViewModel> Users { get; private set; }

        public UserNameViewModel SelectedUser
        {
            get => Get<UserNameViewModel>();
            set
            {
                Set(value);
                // Recomputed on every assignment so the warning follows the selection; a null
                // selection hides it.
                IsShowingUserPresenceWarning = SelectedUser != null && SelectedUser.IsNotPresentedOnAllDevices
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        public string Password
        {
            get => Get<string>();
            set
            {
                Set(value);

                // Re-validates the other fields
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Either 64 or 8, chosen only by containsMaxPasswordLengthsAboveEight; the constructor's
        /// maxPasswordLength argument does not change it.
        /// </summary>
        public int MaxPasswordLength => containsMaxPasswordLengthsAboveEight ? 64 : 8;

        public string ConfirmPassword
        {
            get => Get<string>();
            set => Set(value);
        }

        protected override bool OnOk()
        {
            // A password within the limit is accepted at once; a longer one is accepted only if
            // the user answers Yes to the warning, and No keeps the dialog from accepting.
            if (Password.Length > maxPasswordLength)
            {
                var result = viewService.ShowMessageBox(
                    this,
                    Resources.DevicePassword_MaxPasswordLengthWarning,
                    Resources.DevicePassword_MaxPasswordLengthWarning_Title,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning);

                return result == MessageBoxResult.Yes;
            }

            return true;
        }

        private void ConfigureValidators()
        {
            RegisterValidators(() => SelectedUser, new NotNullValidator(Resources.SetPasswordDialogViewModel_NoUserSelected));
            RegisterValidators(() => Password, new DevicePasswordValidationRule { ErrorMessage = Resources.ValidationRuleMessage_EnterDevicePassword });
            // The delegate reads Password at validation time, so the confirmation is compared
            // against the current password and not the one present when the validators were
            // registered.
            RegisterValidators(() => ConfirmPassword, new PasswordConfirmationValidator(() => Password));
        }
    }
}
