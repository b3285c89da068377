/*
 * Builds the last page of the certificate wizard, which shows a summary of the chosen operation.
 * Each time the page is entered, ApplyWizardDataToPageAsync reads the shared WizardState and
 * decides whether Finish is allowed. It then sets the visibility of the single-certificate note
 * and of the 802.1X details button, and rebuilds DeviceSummary with one row per valid device.
 * Disable operations get placeholder rows, while enable operations pick a row builder by wizard
 * type, and for 802.1X operations each builder first reports a missing 802.1X CA. The 802.1X
 * settings kept from that call are what the details command later turns into a dialog of
 * per-server 802.1X certificates. Nothing is written back to the wizard state.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.Certificates.Private.UI.Dot1X;
using Client.Management.Certificates.Install;
using Client.Management.DeviceManagement.List.DeviceList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.DeviceHandling.Certificates;

namespace Client.Management.Certificates.Private.UI.CertificateWizard.Summary
{
    public class SummaryControlViewModel : WizardPageViewModelBase<WizardState>, ISummaryControlViewModel
    {
        /// <summary>
        /// Used only to open the 802.1X details dialog.
        /// </summary>
        private readonly IViewService viewService;
        /// <summary>
        /// Set on each entry to the page from CheckIfAllDevicesHasIssues and exposed through
        /// CanNavigateToNext, so Finish is blocked when every loaded certificate has an issue.
        /// </summary>
        private bool allowFinish;
        /// <summary>
        /// Snapshot of the wizard's 802.1X settings taken in ApplyWizardDataToPageAsync; the
        /// details command loops over it, so the page must have been entered before the command
        /// runs or that loop meets null.
        /// </summary>
        private IReadOnlyList<Dot1XSettingsDto> dot1XSettings;
        private readonly IServerInformationService serverInformationService;

        public SummaryControlViewModel(IViewService viewService, IServerInformationService serverInformationService)
        {
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.Dot1XDetailsCommand = new RelayCommand(this.OpenDot1XDetailsDialog);
            // This is the final wizard page, so the next button is labelled as finishing the
            // wizard.
            this.NextButtonText = WizardNextButtonText.Finish;
        }
        public ObservableCollection<PreInstallCertificateDeviceViewModel> DeviceSummary { get; set; }
        public ICommand Dot1XDetailsCommand { get; }
        
        public Visibility Dot1XDetailsVisibility { get; set; }
        public override string Title => "Summary";
        public string SummaryText { get; set; }
        public string OneDeviceText { get; set; }
        public Visibility OneDeviceVisibility { get; set; }
        /// <summary>
        /// Stays false, keeping Finish disabled, until ApplyWizardDataToPageAsync has run and
        /// allowed it.
        /// </summary>
        public override bool CanNavigateToNext => this.allowFinish;

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState, nameof(wizardState));
            // Computed before any rows are built; it depends only on wizard type, operation type
            // and the loaded certificates, not on the rows produced below.
            this.allowFinish = !this.CheckIfAllDevicesHasIssues(wizardState);
            this.dot1XSettings = wizardState.Dot1XSettings;
            // Reset on every entry so that a note shown on an earlier visit does not linger after
            // the state changes.
            this.OneDeviceVisibility = Visibility.Collapsed;

            // The null-conditional yields null when nothing is loaded, and null == 1 is false. The
            // note therefore needs exactly one loaded certificate, the external certificate wizard
            // type and at least one valid device.
            if (wizardState.LoadedCertificates?.Count == 1)
            {
                if (wizardState.CertificateWizardType == CertificateWizardType.ExternalCertificate)
                {
                    if (wizardState.ValidDevices?.Count > 0)
                    {
                        this.OneDeviceVisibility = Visibility.Visible;
                        this.OneDeviceText =
                            "Note that if only one certificate is selected, it will be installed on the specified device(s) without any matching";
                    }
                }
            }

            if (wizardState.CertificateOperationType == CertificateOperationType.EnableDot1X ||
                wizardState.CertificateOperationType == CertificateOperationType.EnableCombined)
            {
                Dot1XDetailsVisibility = Visibility.Visible;
            }
            else
            {
                Dot1XDetailsVisibility = Visibility.Collapsed;
            }

            // Only the three disable operations take the placeholder path; every other operation,
            // including enabling HTTPS, goes through the enable builders.
            if (wizardState.CertificateOperationType == CertificateOperationType.DisableHttps ||
                wizardState.CertificateOperationType == CertificateOperationType.DisableDot1X ||
                wizardState.CertificateOperationType == CertificateOperationType.DisableCombined)
            {
                this.DisableOperationOnAllDevices(wizardState);
            }
            else
            {
                this.EnableOperationOnAllDevices(wizardState);
            }

            // All work here is synchronous, so an already completed task is returned.
            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // The page only displays data, so nothing is added to the wizard state beyond the null
            // check.
            Parameter.RequiresNotNull(wizardState, nameof(wizardState));

        }

        public override Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
        {
            // Navigation from this page is not vetoed here; whether Finish can be clicked is
            // decided by CanNavigateToNext.
            return Task.FromResult(true);
        }
        private void EnableOperationOnAllDevices(WizardState wizardState)
        {
            // Rows are collected first and the collection is replaced as a whole, so rows from a
            // previous visit are dropped. ValidDevices must be non-null here, unlike the
            // null-tolerant check used for the note.
            var devices = new List<PreInstallCertificateDeviceViewModel>();
            foreach (var validDevice in wizardState.ValidDevices)
            {
                var device = this.EnableOperationOnDevice(wizardState, validDevice);
                devices.Add(device);
            }
            this.DeviceSummary = new ObservableCollection<PreInstallCertificateDeviceViewModel>(devices);
        }
        private void DisableOperationOnAllDevices(WizardState wizardState)
        {
            var devices = new List<PreInstallCertificateDeviceViewModel>();
            foreach (var validDevice in wizardState.ValidDevices)
            {
                var device = this.DisableOperationOnDevice(wizardState, validDevice);
                devices.Add(device);
            }
            this.DeviceSummary = new ObservableCollection<PreInstallCertificateDeviceViewModel>(devices);
        }

        private PreInstallCertificateDeviceViewModel EnableOperationOnDevice(WizardState wizardState, DeviceViewModel validDevice)
        {
           
            // Runs once per device with the same state, so every run sets the same text; with no
            // valid devices the summary text keeps its previous value.
            this.SetSummaryTextToEnable(wizardState);
            switch (wizardState.CertificateWizardType)
            {
                case CertificateWizardType.GeneratedCA:
                    return this.EnableUsingGeneratedCa(wizardState, validDevice);

                case CertificateWizardType.CAInAdm:
                    return EnableUsingCaInAdm(wizardState, validDevice);

                case CertificateWizardType.ExternalCA:
                    return EnableUsingUploadedCa(wizardState, validDevice);

                case CertificateWizardType.ExternalCertificate:
                    return EnableUsingClientServerCertificate(wizardState, validDevice);
                default:
                    // A wizard type without a row builder is treated as a programming error and
                    // stops the page from loading.
                    throw Asserter.FailException("Invalid Certificate type :{0}", wizardState.CertificateWizardType);
            }
        }

        /// <summary>
        /// Returns the first entry whose server matches, or null when the server has none; callers
        /// read CACertificate from the result directly, so every device's server needs an entry.
        /// </summary>
        private static Dot1XSettingsDto GetDot1XSettings(WizardState wizardState, ServerId serverId)
        {
            return wizardState.Dot1XSettings.FirstOrDefault(wizardStateDot1XSetting => wizardStateDot1XSetting.ServerId == (Guid)serverId);
        }
        private static CASettingsGetDto GetCASettings(WizardState wizardState, ServerId serverId)
        {
            return wizardState.CASettings.FirstOrDefault(caSetting => caSetting.ServerId == (Guid)serverId);
        }
    

        private PreInstallCertificateDeviceViewModel EnableUsingGeneratedCa(WizardState wizardState,
            DeviceViewModel validDevice)
        {
            var cASettings = GetCASettings(wizardState, validDevice.ServerId);
            // The result of TryGetServerInformation is read for its name without a null check, so
            // the device's server must be known.
            var name = this.serverInformationService.TryGetServerInformation(validDevice.ServerId).Name;

            // For 802.1X operations, a device whose server lacks an 802.1X authentication CA gets
            // an issue row instead of a certificate row; each enable builder repeats this check.
            if (wizardState.CertificateOperationType == CertificateOperationType.EnableDot1X ||
                wizardState.CertificateOperationType == CertificateOperationType.EnableCombined)
            {
                var dot1XSettings = GetDot1XSettings(wizardState, validDevice.ServerId);
                if (dot1XSettings.CACertificate == null)
                {
                    return new PreInstallCertificateDeviceViewModel
                    {
                        TargetDevice = validDevice.DisplayAddressString,
                        IssuedBy = "-",
                        IssuedTo = "-",
                        Issue = "Server is missing 802.1X Authentication CA",
                        ValidTo = null
                    };
                }
            }

            // The expiry shown is the local current time plus the CA's configured validity. For
            // example, with ValidDays of 90 the row shows a date 90 days from now at the current
            // time of day.
            var validTo = DateTime.Now;
            validTo = validTo.AddDays(cASettings.ValidDays);
            // The issuer text names the generated root certificate by appending the device's
            // server name.
            return new PreInstallCertificateDeviceViewModel
                {TargetDevice = validDevice.DisplayAddressString,
                    IssuedBy = $"Contoso Fleet Console root certificate {name}",
                    IssuedTo = validDevice.DisplayAddressString,
                    Issue = "-",
                    ValidTo = validTo
                };
        }

        private static PreInstallCertificateDeviceViewModel EnableUsingCaInAdm(WizardState wizardState,
            DeviceViewModel validDevice)
        {
            var cASettings = GetCASettings(wizardState, validDevice.ServerId);
           
            if (wizardState.CertificateOperationType == CertificateOperationType.EnableDot1X ||
                wizardState.CertificateOperationType == CertificateOperationType.EnableCombined)
            {
                var dot1XSettings = GetDot1XSettings(wizardState, validDevice.ServerId);
                if (dot1XSettings.CACertificate == null)
                {
                    return new PreInstallCertificateDeviceViewModel()
                    {
                        TargetDevice = validDevice.DisplayAddressString,
                        IssuedBy = "-",
                        IssuedTo = "-",
                        Issue = "Server is missing 802.1X Authentication CA",
                        ValidTo = null
                    };
                }
            }

            // This method is reached only for CAInAdm, so this in effect tests whether the
            // server's CA settings lack a CA certificate. The 802.1X check runs first, so a device
            // missing both CAs shows the 802.1X issue.
            if (wizardState.CertificateWizardType == CertificateWizardType.CAInAdm && cASettings.CACertificate == null)
            {
                return new PreInstallCertificateDeviceViewModel()
                {
                    TargetDevice = validDevice.DisplayAddressString,
                    IssuedBy = "-",
                    IssuedTo = "-",
                    Issue = "Server is missing CA certificate",
                    ValidTo = null
                };
            }
            var validTo = DateTime.Now;       
            validTo = validTo.AddDays(cASettings.ValidDays);
            // The issuer is the display name of the CA held in the server's CA settings.
            return new PreInstallCertificateDeviceViewModel
                {TargetDevice = validDevice.DisplayAddressString,
                    IssuedBy = cASettings.CACertificateDisplayName,
                    IssuedTo = validDevice.DisplayAddressString,
                    Issue = "-",
                    ValidTo = validTo
                };
        }

        private static PreInstallCertificateDeviceViewModel EnableUsingUploadedCa(WizardState wizardState,
            DeviceViewModel validDevice)
        {
            var cASettings = GetCASettings(wizardState, validDevice.ServerId);

            if (wizardState.CertificateOperationType == CertificateOperationType.EnableDot1X ||
                wizardState.CertificateOperationType == CertificateOperationType.EnableCombined)
            {
                var dot1XSettings = GetDot1XSettings(wizardState, validDevice.ServerId);
                if (dot1XSettings.CACertificate == null)
                {
                    return new PreInstallCertificateDeviceViewModel
                    {
                        TargetDevice = validDevice.DisplayAddressString,
                        IssuedBy = "-",
                        IssuedTo = "-",
                        Issue = "Server is missing 802.1X Authentication CA",
                        ValidTo = null
                    };
                }
            }
            var validTo = DateTime.Now;
            validTo = validTo.AddDays(cASettings.ValidDays);
            // Every device shows the issuer of the first loaded certificate, so LoadedCertificates
            // must hold at least one entry or First throws.
            return new PreInstallCertificateDeviceViewModel
                {TargetDevice = validDevice.DisplayAddressString,
                    IssuedBy = wizardState.LoadedCertificates.First().IssuedBy,
                    IssuedTo = validDevice.DisplayAddressString,
                    Issue = "-",
                    ValidTo = validTo
                };
        }
        

        /// <summary>
        /// Rows for externally supplied certificates copy the data of the loaded certificate
        /// assigned to the device instead of computing an expiry.
        /// </summary>
        private static PreInstallCertificateDeviceViewModel EnableUsingClientServerCertificate(WizardState wizardState,
            DeviceViewModel validDevice)
        {
            
            if (wizardState.CertificateOperationType == CertificateOperationType.EnableDot1X ||
                wizardState.CertificateOperationType == CertificateOperationType.EnableCombined)
            {
                var dot1XSettings = GetDot1XSettings(wizardState, validDevice.ServerId);
                if (dot1XSettings.CACertificate == null)
                {
                    return new PreInstallCertificateDeviceViewModel
                    {
                        TargetDevice = validDevice.DisplayAddressString,
                        IssuedBy = "-",
                        IssuedTo = "-",
                        Issue = "Server is missing 802.1X Authentication CA",
                        ValidTo = null
                    };
                }
            }
            
            // Searches each loaded certificate's target devices by address text, using
            // invariant-culture comparison. The first certificate that lists the device wins, so a
            // device listed under two certificates shows the earlier one.
            foreach (var preInstallCertificateViewModel in wizardState.LoadedCertificates)
            {
                foreach (var deviceViewModel in preInstallCertificateViewModel.TargetDevices)
                {
                    if (deviceViewModel.DisplayAddressString.Equals(validDevice.DisplayAddressString, StringComparison.InvariantCulture))
                    {
                        return new PreInstallCertificateDeviceViewModel
                        {
                            TargetDevice = validDevice.DisplayAddressString,
                            IssuedBy = preInstallCertificateViewModel.IssuedBy,
                            IssuedTo = preInstallCertificateViewModel.IssuedTo,
                            Issue = preInstallCertificateViewModel.Issue,
                            ValidTo = preInstallCertificateViewModel.ValidTo
                        };
                    }
                }
            }
            // A device that no loaded certificate targets still gets a row, marked with an issue,
            // so the summary keeps one row per valid device.
            return new PreInstallCertificateDeviceViewModel
            {
                TargetDevice = validDevice.DisplayAddressString,
                IssuedBy = "-",
                IssuedTo = "-",
                Issue = "No matching cert",
                ValidTo = null
            };
        }

        private PreInstallCertificateDeviceViewModel DisableOperationOnDevice(WizardState wizardState,DeviceViewModel validDevice)
        {
            // Sets the summary text for the disable operation and returns the same placeholder row
            // for each of the three; only disable operations are expected here.
            switch (wizardState.CertificateOperationType)
            {
                case CertificateOperationType.DisableHttps:
                    this.SummaryText = "Disable HTTPS on the selected device(s)";
                    return CreateDisableOperationOnDevice(validDevice);
                case CertificateOperationType.DisableDot1X:
                    this.SummaryText = "Disable 802.1X on the selected device(s)";
                    return CreateDisableOperationOnDevice(validDevice);
                case CertificateOperationType.DisableCombined:
                    this.SummaryText = "Disable both HTTPS and 802.1X on the selected device(s)";
                    return CreateDisableOperationOnDevice(validDevice);
                default:
                    throw Asserter.FailException("Invalid certificate wizard operation :{0}", wizardState.CertificateWizardType);
            }
        }

        /// <summary>
        /// Disable operations install nothing, so every certificate column shows a dash and there
        /// is no expiry.
        /// </summary>
        private static PreInstallCertificateDeviceViewModel CreateDisableOperationOnDevice(DeviceViewModel validDevice)
        {
            return new PreInstallCertificateDeviceViewModel
            {
                TargetDevice = validDevice.DisplayAddressString,
                IssuedBy = "-",
                IssuedTo ="-",
                Issue = "-",
                ValidTo = null
            };
        }
        /// <summary>
        /// Only the three enable operations change the text; any other operation leaves it as it
        /// was.
        /// </summary>
        private void SetSummaryTextToEnable(WizardState wizardState)
        {
            if (wizardState.CertificateOperationType == CertificateOperationType.EnableHttps)
            {
                this.SummaryText = "Enable HTTPS on the selected device(s)";
            }
            else if (wizardState.CertificateOperationType == CertificateOperationType.EnableDot1X)
            {
                this.SummaryText = "Enable 802.1X on the selected device(s)";
            }
            else if (wizardState.CertificateOperationType == CertificateOperationType.EnableCombined)
            {
                this.SummaryText = "Enable both HTTPS and 802.1X on the selected device(s)";
            }
        }
        private void OpenDot1XDetailsDialog(object parameter)
        {
            var dot1XCertificates = new List<Dot1XCertificateViewModel>();
            // Builds one dialog entry per server setting that has details; settings with null
            // Details are skipped, so the dialog can open with an empty list.
            foreach (var dotXsetting in this.dot1XSettings)
            {
                if (dotXsetting.Details != null)
                {
                    // The server information is read for its name when the entry is built, so the
                    // server must be known.
                    var serverInfo = this.serverInformationService.TryGetServerInformation(new ServerId(dotXsetting.ServerId));
                    // Fields absent from the details stay as empty strings in the dialog.
                    var issuer = string.Empty;
                    var subject = string.Empty;
                    var validTo = string.Empty;
                    
                    // Fields are matched by exact name, and if a field appears twice the later
                    // value wins.
                    foreach (var dot1XSettingsDetail in dotXsetting.Details)
                    {
                        if (dot1XSettingsDetail.Field.Equals("Issuer", StringComparison.InvariantCulture))
                        {
                            issuer = dot1XSettingsDetail.Value;
                            // Replace removes every occurrence of the prefix, so a value such as
                            // "CN=Device CA" is shown as "Device CA".
                            issuer = issuer.Replace("CN=", string.Empty);
                        }
                        if (dot1XSettingsDetail.Field.Equals("Subject", StringComparison.InvariantCulture))
                        {
                            subject= dot1XSettingsDetail.Value;
                            subject= subject.Replace("CN=", string.Empty);
                        }
                        if (dot1XSettingsDetail.Field.Equals("Valid to", StringComparison.InvariantCulture))
                        {
                            validTo = dot1XSettingsDetail.Value;
                        }
                    }

                    var dot1XCertificateViewModel = new Dot1XCertificateViewModel(issuer, subject, validTo, serverInfo.Name);
                    dot1XCertificates.Add(dot1XCertificateViewModel);
                }
            }

            var dialog = new Dot1XSummaryViewModel(dot1XCertificates);
            // A fresh dialog view model is built on each run, from the settings captured at the
            // last page entry.
            this.viewService.ShowDialog<Dot1XSummaryDialog>(this, dialog);
        }

        /// <summary>
        /// Returns true only when the wizard relies on loaded certificates and all of them have an
        /// issue.
        /// </summary>
        private bool CheckIfAllDevicesHasIssues(WizardState wizardState)
        {
            // These wizard types and the disable operations do not depend on loaded certificates,
            // so they do not block Finish.
            if (wizardState.CertificateWizardType == CertificateWizardType.CAInAdm
                || wizardState.CertificateWizardType == CertificateWizardType.GeneratedCA
                || wizardState.CertificateOperationType == CertificateOperationType.DisableHttps
                || wizardState.CertificateOperationType == CertificateOperationType.DisableDot1X
                || wizardState.CertificateOperationType == CertificateOperationType.DisableCombined)

            {
                return false;
            }
            // All returns true on an empty list, so Finish is blocked when no certificates are
            // loaded. With two certificates where only one has an issue, this returns false and
            // Finish is allowed. LoadedCertificates must be non-null here.
            return wizardState.LoadedCertificates.All(certificate => certificate.HasIssue);
        }
    }
}
