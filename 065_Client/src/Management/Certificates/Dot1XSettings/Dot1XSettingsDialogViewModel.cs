/*
 * Dialog state for turning Dot1X on or off for a set of devices. The starting choice is derived
 * from the devices' current status. The OK command is enabled only when the choice is a real
 * change or the enable parameters are complete. On OK the remote service is asked to start an
 * enable or disable job, and the dialog closes with true when that call reports success. A warning
 * is shown when enabling with no CA certificates available, both on load and whenever the enabled
 * choice changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.ValidationRules;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Dot1XSettings
{
    public class Dot1XSettingsDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly IReadOnlyList<DeviceViewModel> devices;
        /// <summary>
        /// Starting choice as computed in the constructor, kept so CanPerform can tell whether
        /// disabling is a change.
        /// </summary>
        private readonly bool? isDot1XCurrentlyEnabled;

        public Dot1XSettingsDialogViewModel(
            IViewService viewService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Dot1XSettingsDialogParameters dialogParameters)
        {
            this.viewService = viewService;
            this.certificateManagementRemoteService = certificateManagementRemoteService;

            this.devices = dialogParameters.Devices;
            this.CACertificates = new ObservableCollection<CertificateViewModel>(dialogParameters.Certificates);

            var currentlyEnabledStatus = this.devices.Select(device => device.Device.Dot1XStatus == Dot1XStatusDto.Enabled)
                .ToList();

            // True or false only when every device agrees: statuses [true, true, false] give two
            // distinct values and so null, a mixed state, and an empty device list also gives
            // null.
            this.IsDot1XEnabled = currentlyEnabledStatus.Distinct().Count() == 1
                ? currentlyEnabledStatus.First()
                : new bool?();

            this.isDot1XCurrentlyEnabled = this.IsDot1XEnabled;

            // Offered EAP versions; SelectedEapVersion starts at 0, which CanPerform treats as
            // nothing selected.
            this.EapVersions = new ObservableCollection<int>() { 1, 2 };

            this.ConfigureValidators();

            this.HandleIsDot1XEnabledChangedCommand = new RelayCommand(this.HandleIsDot1XEnabledChanged);
            this.OkCommand = new RelayCommandAsync(this.OnPerformAsync, this.CanPerform);
        }

        public bool? IsDot1XEnabled
        {
            get => this.Get<bool?>();
            set => this.Set(value);
        }

        public ObservableCollection<int> EapVersions { get; private set; }

        public int SelectedEapVersion
        {
            get => this.Get<int>();
            set => this.Set(value);
        }

        public EapIdentityType SelectedEapIdentityType
        {
            get => this.Get<EapIdentityType>();
            set => this.Set(value);
        }

        public string UserDefinedEapIdentity
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public ObservableCollection<CertificateViewModel> CACertificates { get; }

        public CertificateViewModel SelectedCACertificate
        {
            get => this.Get<CertificateViewModel>();
            set => this.Set(value);
        }

        public ICommand HandleIsDot1XEnabledChangedCommand { get; }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            // Warns at load time if the devices start enabled but no CA certificate is offered.
            if (this.IsDot1XEnabled == true && !this.CACertificates.Any())
            {
                this.ShowNoCommonCAWarning();
            }
        }

        private bool CanPerform()
        {
            // Disabling counts as an action unless every device is already disabled: a starting
            // state of true or null with a choice of false gives true, while false with false
            // gives false.
            bool actionNeeded = this.IsDot1XEnabled == false && this.isDot1XCurrentlyEnabled != false;

            // Enabling is allowed even when already enabled, but needs a non-zero EAP version, a
            // non-zero identity type and a CA certificate; a null choice satisfies neither branch,
            // so OK stays disabled.
            bool parametersOk = this.IsDot1XEnabled == true
                && this.SelectedEapVersion != 0
                && this.SelectedEapIdentityType != 0
                && this.SelectedCACertificate != null;

            return actionNeeded || parametersOk;
        }

        private async Task OnPerformAsync()
        {
            // Validation includes the identity rule registered in ConfigureValidators.
            if (!this.Validate())
            {
                return;
            }

            bool success = false;

            // With a null choice neither job starts and success stays false, so the dialog stays
            // open.
            if (this.IsDot1XEnabled == true)
            {
                success = await this.certificateManagementRemoteService.StartEnableDot1XJobAsync(
                    dialogViewModelBase: this,
                    devices: this.devices,
                    eapVersion: this.SelectedEapVersion,
                    eapIdentityType: this.SelectedEapIdentityType,
                    userDefinedIdentity: this.UserDefinedEapIdentity,
                    certificate: this.SelectedCACertificate);
            }
            else if (this.IsDot1XEnabled == false)
            {
                success = await this.certificateManagementRemoteService.StartDisableDot1XJobAsync(
                    dialogViewModelBase: this,
                    devices: this.devices);
            }

            if (success)
            {
                this.DialogResultCommand.Execute(true);
            }
        }

        private void HandleIsDot1XEnabledChanged()
        {
            if (this.IsDot1XEnabled == true && !this.CACertificates.Any())
            {
                this.ShowNoCommonCAWarning();
            }
        }

        private void ConfigureValidators()
        {
            // The second argument limits the not-empty rule on the identity to enabling with a
            // user-defined identity type.
            this.RegisterValidators(
                () => this.UserDefinedEapIdentity,
                () => this.IsDot1XEnabled == true 
                    && this.SelectedEapIdentityType == EapIdentityType.UserDefined,
                new NotEmptyOrNullStringValidationRule($"Enter EAP identity"));
        }

        private void ShowNoCommonCAWarning()
        {
            // The wording depends on the device count: more than one device means no CA is common
            // to all of them, while a single device means it has none at all.
            var message = this.devices.Count() > 1
                ? Resources.Dot1XSettings_NoCommonCAs
                : Resources.Dot1XSettings_NoCAs;

            this.viewService.ShowMessageBox(
                this,
                message,
                Resources.Dot1XSettings_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }
    }
}
