/*
 * Drives the dialog that turns IEEE 802.1X on or off for a set of devices. The constructor derives
 * a tri-state starting value from the devices and keeps it as a snapshot; every setter that
 * affects the decision recomputes CanApplySettings against that snapshot. GetCACertificatesAsync
 * must fill CACertificates before OnLoadedAsync or the enable command reads it. On OK the chosen
 * state goes out as one enable or disable job to the server of the first device, carrying the IDs
 * of all devices, and each remote call runs inside a progress display.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.ValidationRules;
using Client.Management.Certificate.Delete;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Certificate;
using Dot1XStatusDto = WindowsClientApi.DeviceHandling.Certificates.Dot1XStatusDto;

namespace Client.Management.Certificate.Dot1XSettings
{
    public class Dot1XSettingsDialogViewModel : DialogViewModelBase
    {
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly IEnumerable<DeviceViewModel> devices;
        private readonly Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider;

        /// <summary>
        /// Snapshot of the starting state: true or false when all devices agree, null when they are
        /// mixed or the list is empty.
        /// </summary>
        private readonly bool? isDot1XCurrentlyEnabled;

        public Dot1XSettingsDialogViewModel(
            IViewService viewService,
            IProgressService progressService,
            IDot1XCertificateFacade certificateFacade,
            IEnumerable<DeviceViewModel> devices,
            Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider)
        {
            this.progressService = progressService;
            this.certificateFacade = certificateFacade;
            this.viewService = viewService;
            this.devices = devices;
            this.certificateViewModelProvider = certificateViewModelProvider;

            // Example: two enabled devices and one disabled give the distinct values true and
            // false, count 2, so null; three enabled devices give only true, count 1, so true. An
            // empty list gives count 0 and null without First being called.
            bool? isDeviceSetUsingDot1X = devices
                .Select(device => device.Device.Dot1XStatus == Dot1XStatusDto.Enabled)
                .ToList()
                .Distinct()
                .Count() == 1 ? devices.Select(device => device.Device.Dot1XStatus == Dot1XStatusDto.Enabled).First() : (bool?) null;

            IsDot1XEnabled = isDeviceSetUsingDot1X;
            isDot1XCurrentlyEnabled = IsDot1XEnabled;

            // The IsDot1XEnabled setter already ran this while isDot1XCurrentlyEnabled was still
            // null, so it runs again now that the snapshot is stored.
            UpdateCanApplySettings();
            // SelectedEapVersion stays 0 until a version is picked, and 0 blocks enabling.
            EapVersions = new ObservableCollection<int> { 1, 2 };
            ConfigureValidators();

            HandleIsDot1XEnabledChangedCommand = new RelayCommand(HandleIsDot1XEnabledChanged);
        }

        public bool? IsDot1XEnabled
        {
            get { return Get<bool?>(); }
            set
            {
                Set(value);
                UpdateCanApplySettings();
            }
        }

        public ObservableCollection<int> EapVersions { get; private set; }

        public int SelectedEapVersion
        {
            get { return Get<int>(); }
            set
            {
                Set(value);
                UpdateCanApplySettings();
            }
        }

        public EapIdentityType SelectedEapIdentityType
        {
            get { return Get<EapIdentityType>(); }
            set
            {
                Set(value);
                UpdateCanApplySettings();
            }
        }

        /// <summary>
        /// Its setter doesn't recompute CanApplySettings; the value is checked only by the
        /// validator set up in ConfigureValidators.
        /// </summary>
        public string UserDefinedEapIdentity
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public ObservableCollection<CertificateViewModel> CACertificates
        {
            get { return Get<ObservableCollection<CertificateViewModel>>(); }
            private set { Set(value); }
        }

        public CertificateViewModel SelectedCACertificate
        {
            get { return Get<CertificateViewModel>(); }
            set
            {
                Set(value);
                UpdateCanApplySettings();
            }
        }

        public bool CanApplySettings
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public ICommand HandleIsDot1XEnabledChangedCommand { get; }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            // Any throws while CACertificates is still null, so GetCACertificatesAsync has to have
            // completed first.
            if (IsDot1XEnabled == true && !CACertificates.Any())
            {
                ShowNoCommonCAWarning();
            }
        }

        public async Task GetCACertificatesAsync()
        {
            Log.Info("Retrieving CA certificates");
            await progressService.ShowProgressAsync(this,
                async (model, ct) =>
                {
                    model.Title = Resources.Dot1XSettings_Title;
                    model.Message = Resources.Dot1XSettings_CommonCAsProgress;

                    // Only the first device's ServerId is used, with the IDs of all devices sent
                    // to that one server; First throws on an empty device list.
                    var caCertificates = await certificateFacade.GetCommonCAForDevicesAsync(devices.First().ServerId, devices.Select(device => device.DeviceId.Id).ToList(), ct);

                    // The collection is replaced as a whole, sorted by IssuedTo, which is the
                    // subject or the unspecified text.
                    CACertificates = new ObservableCollection<CertificateViewModel>(
                        caCertificates
                            .Select(dto => certificateViewModelProvider(dto))
                            .OrderBy(viewModel => viewModel.IssuedTo));
                });
        }

        protected override async Task<bool> OnOkAsync()
        {
            // A null state, left mixed, sends nothing, and OK still returns true in all three
            // cases.
            if (IsDot1XEnabled == true)
            {
                await EnableDot1XAsync();
            }
            else if (IsDot1XEnabled == false)
            {
                await DisableDot1XAsync();
            }
            return true;
        }

        private void HandleIsDot1XEnabledChanged()
        {
            if (IsDot1XEnabled == true && !CACertificates.Any())
            {
                ShowNoCommonCAWarning();
            }
        }

        /// <summary>
        /// Disabling is allowed when the user picks false and the devices weren't all disabled at
        /// the start; enabling needs true plus a non-zero EAP version, a known identity type and a
        /// chosen CA. Example: snapshot null and the user picks false, so canSwitchToDisabled is
        /// true; snapshot false and the user picks false leaves nothing to apply. Enabling isn't
        /// compared with the snapshot, so devices that are already enabled can be enabled again
        /// with new settings.
        /// </summary>
        private void UpdateCanApplySettings()
        {
            bool canSwitchToDisabled = IsDot1XEnabled == false && isDot1XCurrentlyEnabled != false;
            bool canEnableDot1X = IsDot1XEnabled == true
                                  && SelectedEapVersion != 0
                                  && SelectedEapIdentityType != EapIdentityType.Unknown
                                  && SelectedCACertificate != null;
            CanApplySettings = canSwitchToDisabled || canEnableDot1X;
        }

        private void ConfigureValidators()
        {
            // The non-empty rule on UserDefinedEapIdentity applies only while enabling with the
            // UserDefined identity type.
            RegisterValidators(() => UserDefinedEapIdentity,
                () => IsDot1XEnabled == true && SelectedEapIdentityType == EapIdentityType.UserDefined,
                new NotEmptyOrNullStringValidationRule("Enter EAP identity"));
        }

        private async Task EnableDot1XAsync()
        {
            Log.Info("Enabling IEEE 802.1X");

            await progressService.ShowProgressAsync(this,
                async (model, ct) =>
                {
                    model.Title = Resources.Dot1XSettings_Title;
                    model.Message = Resources.Dot1XSettings_EnableProgress;

                    // UserDefinedEapIdentity is sent whatever identity type is chosen;
                    // SelectedCACertificate is dereferenced here, so it must be set, which
                    // CanApplySettings requires for enabling.
                    var request = new EnableDot1XRequestDto(devices.Select(device => device.DeviceId.Id).ToList(),
                        SelectedEapVersion,
                        Converter.ToIdEapTypeDto(SelectedEapIdentityType),
                        UserDefinedEapIdentity,
                        SelectedCACertificate.CertificateId);

                    await certificateFacade.StartEnableDot1XRootJobAsync(devices.First().ServerId, request, ct);
                });
        }

        private async Task DisableDot1XAsync()
        {
            Log.Info("Disabling IEEE 802.1X");

            await progressService.ShowProgressAsync(this,
                async (model, ct) =>
                {
                    model.Title = Resources.Dot1XSettings_Title;
                    model.Message = Resources.Dot1XSettings_DisableProgress;

                    // Uses the same routing as the other calls, with all device IDs sent to the
                    // first device's server; disabling needs no EAP or CA data.
                    await certificateFacade.StartDisableDot1XRootJobAsync(devices.First().ServerId, devices.Select(device => device.DeviceId.Id).ToList(), ct);
                });
        }

        private void ShowNoCommonCAWarning()
        {
            // With one device the message says there are no CAs at all; with more than one it says
            // there are no common CAs.
            string message = devices.Count() > 1
                ? Resources.Dot1XSettings_NoCommonCAs
                : Resources.Dot1XSettings_NoCAs;
            viewService.ShowMessageBox(this, message, Resources.Dot1XSettings_Title, MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }
    }
}
