/*
 * Lets the user change the username and password on several selected devices at once, then starts
 * a single background job that applies them. The constructor sets up the password box with its
 * dummy placeholder. OnLoadedAsync reads the current usernames, stores them as originalUsername,
 * configures validation from that value and only then enables applying. OnOkAsync compares the
 * edited fields with what was loaded and builds one credentials request per addressable device. It
 * hands those requests to the device facade inside a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using Telvonex.Net;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Common;

namespace Client.Management.DeviceManagement.ChangeConnectionCredentials
{
    internal class ChangeConnectionCredentialsViewModel : DialogViewModelBase
    {
        private readonly IList<ManageableDeviceDto> devices;
        private readonly IDeviceFacade deviceFacade;
        private readonly IProgressService progressService;
        /// <summary>
        /// Username shown at load. It is used both to detect an edit and to decide whether an empty
        /// username may pass validation.
        /// </summary>
        private string originalUsername;

        public ChangeConnectionCredentialsViewModel(
            IList<ManageableDeviceDto> devices,
            IDeviceFacade deviceFacade,
            IProgressService progressService)
        {
            this.devices = devices;
            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
            InitializeSecurePasswordBox();
        }

        public string Username
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool CanApplyChanges
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ISecurePasswordBoxViewModel SecurePasswordBoxViewModel { get; private set; }

        /// <summary>
        /// Validators must be configured after loading because the empty-username rule reads
        /// originalUsername. CanApplyChanges is set only once both steps are done.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            await InitializePropertiesAsync();
            ConfigureValidators();
            CanApplyChanges = true;
        }

        protected override async Task<bool> OnOkAsync()
        {
            var hasChanged = false;

            var changeRequests = new List<EditDeviceCredentialsRequestDto>(devices.Count);
            foreach (var d in devices)
            {
                // A device without an Id or a Version cannot be addressed by an EntityDto, so it
                // is skipped without notice.
                if (!d.Id.HasValue || !d.Version.HasValue) continue;

                var editDeviceRequestDto =
                    new EditDeviceCredentialsRequestDto(d.ServerId, new EntityDto(d.Id.Value, d.Version.Value),
                        new DeviceCredentialsDto(null, null));

                // The single | evaluates both updates even when the first returns true, so a
                // changed username and a new password can both go into the same request. Both
                // inputs are the same for every device, so either every addressable device gets a
                // request or none does.
                if (hasChanged |
                    UpdateUsername(editDeviceRequestDto) |
                    UpdatePassword(editDeviceRequestDto))
                {
                    changeRequests.Add(editDeviceRequestDto);
                }
            }

            // Returns false without starting a job when nothing was edited or no device had both
            // an Id and a Version.
            if (!changeRequests.Any()) return false; // Nothing to change

            // The AddErrorMessage calls map cancellation, communication failures and any other
            // exception to their own messages in the progress dialog.
            await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Resources.EditConnectionDialog_ProgressTitle;

                model.AddErrorMessage<OperationCanceledException>(Resources.Canceled);
                model.AddErrorMessage<System.ServiceModel.CommunicationException>(Resources.ProgressErrorMessage_CommunicationError_Pro);
                model.AddErrorMessage<Exception>(Resources.Device_OperationResult_Error);

                await deviceFacade.StartEditDeviceCredentialsJobAsync(changeRequests, ct);
            });

            return true;
        }

        private async Task InitializePropertiesAsync()
        {
            Username = originalUsername = await GetInitialUsernameAsync();
        }

        private async Task<string> GetInitialUsernameAsync()
        {
            // Devices without an Id are left out of the username query.
            var deviceIdDtos = (from d in devices where d.Id.HasValue select new IdDto(d.ServerId, d.Id.Value))
                .ToArray();

            try
            {
                var deviceUsernames = await deviceFacade.GetDeviceUsernamesAsync(deviceIdDtos, CancellationToken.None);

                // A single shared username is prefilled, and anything else gives an empty field.
                // For example, "admin","admin" gives "admin", "admin","root" gives "" and no
                // results at all gives "".
                return deviceUsernames.Select(u => u.Username).Distinct().Count() == 1
                    ? deviceUsernames.First().Username
                    : string.Empty;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get device usernames. {e}");
                return string.Empty;
            }
        }

        private bool UpdateUsername(EditDeviceCredentialsRequestDto editDeviceRequestDto)
        {
            if (Username == originalUsername)
            {
                return false;
            }

            editDeviceRequestDto.DeviceCredentialsDto.Username = Username;
            return true;
        }

        private bool UpdatePassword(EditDeviceCredentialsRequestDto editDeviceRequestDto)
        {
            // While the dummy is shown the user has not typed a new password, so the request keeps
            // the null password it was created with.
            if (SecurePasswordBoxViewModel.IsShowingDummyPassword)
            {
                return false;
            }

            editDeviceRequestDto.DeviceCredentialsDto.Password = SecurePasswordBoxViewModel.Password;
            return true;
        }

        private void InitializeSecurePasswordBox()
        {
            SecurePasswordBoxViewModel = new SecurePasswordBoxViewModel(
                new NotNullValidator(Resources.ValidationRuleMessage_EnterPassword),
                Resources.ValidationRuleMessage_EnterPassword)
            {
                IsShowingDummyPassword = true, IsEnabled = true
            };
        }

        private void ConfigureValidators()
        {
            // An empty username is allowed only when none was shown at load, for example when the
            // devices had differing usernames or the lookup failed.
            var canBeEmpty = string.IsNullOrEmpty(originalUsername);
            RegisterValidators(() => Username, () => true, new UserNameValidator(canBeEmpty));
        }
    }
}
