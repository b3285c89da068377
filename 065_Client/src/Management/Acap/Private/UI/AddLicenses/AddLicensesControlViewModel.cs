/*
 * Drives the wizard page where the user attaches license key files to the devices chosen for
 * installation. ApplyWizardDataToPageAsync reads the ACAP id and selected devices from the shared
 * InstallWizardState and builds one DeviceLicenseViewModel per device, or marks the page skipped
 * when licenses are not being registered. The add command opens a file browser, parses each chosen
 * file, checks its application id against the current ACAP and matches it to a device by MAC
 * address, with problems reported in a message box. Moving forward asks for confirmation when some
 * devices lack a license, and AppendToWizardData writes each chosen path back to the matching
 * wizard device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using CA.Core.Acap;
using CA.Core.FileSystem;
using CA.Core.Properties;

using Client.Common.UI.Wizard;
using Client.Common.Telemetering;
using Client.Management.Acap.Private.UI.Devices;
using Client.Properties;

namespace Client.Management.Acap.Private.UI.AddLicenses
{
    /// <summary>
    /// Tied to InstallWizardState through the wizard page base; IsSkipped, set while applying
    /// wizard data, decides whether AppendToWizardData writes anything back.
    /// </summary>
    internal class AddLicensesControlViewModel : WizardPageViewModelBase<InstallWizardState>, IAddLicensesControlViewModel
    {
        private readonly IViewService viewService;
        private readonly ILicenseKeyFileBrowser licenseKeyFileBrowser;
        private readonly ILicenseKeyFileParser licenseKeyFileParser;
        private readonly ICommand addLicenseKeyFileCommand;
        /// <summary>
        /// Id of the ACAP the page was last filled for; null until the first
        /// ApplyWizardDataToPageAsync call, and compared with the ApplicationId of each parsed
        /// license file.
        /// </summary>
        private String acapId;
        /// <summary>
        /// Folder the file dialog opens in: first the folder of the local application file, then
        /// the folder of the last file picked.
        /// </summary>
        private String initialDirectory;
        private String applicationFriendlyName;

        public AddLicensesControlViewModel(IViewService viewService, ILicenseKeyFileBrowser licenseKeyFileBrowser, ILicenseKeyFileParser licenseKeyFileParser)
        {
            Parameter.RequiresNotNull(viewService);
            Parameter.RequiresNotNull(licenseKeyFileBrowser);
            Parameter.RequiresNotNull(licenseKeyFileParser);

            this.viewService = viewService;
            this.licenseKeyFileBrowser = licenseKeyFileBrowser;
            this.licenseKeyFileParser = licenseKeyFileParser;
            addLicenseKeyFileCommand = new RelayCommand(AddLicenseKeyFiles);
        }

        public ICommand AddLicenseKeyFileCommand => addLicenseKeyFileCommand;

        /// <summary>
        /// applicationFriendlyName is only set on the register path of ApplyWizardDataToPageAsync;
        /// a null argument formats as empty text.
        /// </summary>
        public override String Title => String.Format(CultureInfo.CurrentCulture, Resources.AddLicensesControlViewModel_Title, applicationFriendlyName);

        public override String TelemetryName => UserInteractionTelemetryResources.AddLicensesControl;

        public String DeviceTableInformationColumnHeader => Resources.AddLicensesControlViewModel_DeviceTableInformationColumnHeader;

        public ObservableCollection<DeviceLicenseViewModel> Devices
        {
            get => Property(() => Devices);
            private set => Property(() => Devices, value);
        }

        /// <summary>
        /// Example: with 3 devices of which 2 have a license, the format receives 2 and 3. Nothing
        /// raises a change for this text automatically, so every code path that changes Devices or
        /// a license raises it by hand.
        /// </summary>
        public String LicensedDevicesText => String.Format(CultureInfo.CurrentCulture, Resources.AddLicensesControlViewModel_LicensedDevicesText, Devices.Count(device => device.HasLicense), Devices.Count);

        public override Boolean CanNavigateToNext
        {
            // Next is enabled once at least one device has a license; devices still without one
            // are handled by the confirmation prompt in OnNavigatingToNextAsync.
            get => Devices.Any(device => device.HasLicense);
        }

        public override Task ApplyWizardDataToPageAsync(InstallWizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);

            String id;
            // Local ACAPs are identified by the local file id, other ACAP types by the id
            // AcapInfoFactory maps them to.
            if (wizardState.AcapType == AcapType.LocalAcap)
            {
                id = wizardState.LocalFileId;
            }
            else
            {
                id = AcapInfoFactory.GetAcapId(wizardState.AcapType);
            }

            // On re-entry for a different ACAP the stored paths belong to the old application, so
            // they are cleared on the wizard state before the view models are rebuilt from it; the
            // first call, with acapId still null, clears nothing.
            if ((acapId is not null) && (acapId != id))
            {
                // Discard license information from previous ACAP.
                foreach (var wizardDevice in wizardState.AllSelectedDevices)
                {
                    wizardDevice.LicenseKeyFilePath = null;
                }
            }

            acapId = id;

            // Devices is only rebuilt when the user chose to register licenses. A skipped page keeps
            // whatever list it had before.
            if (wizardState.LicenseType == LicenseType.Register)
            {
                // Each view model starts from the path stored on its wizard device, so coming back
                // to this page for the same ACAP keeps earlier choices.
                var viewModels = wizardState.AllSelectedDevices
                    .Select(device => new DeviceLicenseViewModel(device.DeviceId, device.Address, device.MacAddress, device.LicenseKeyFilePath));
                Devices = new ObservableCollection<DeviceLicenseViewModel>(viewModels);

                initialDirectory = Path.GetDirectoryName(wizardState.LocalApplicationFilePath);
                applicationFriendlyName = wizardState.ApplicationNiceName;

                // Devices was replaced, so the licensed-count text must be refreshed.
                OnPropertiesChanged(() => LicensedDevicesText);

                IsSkipped = false;
            }
            else
            {
                IsSkipped = true;
            }

            return TaskBuilder.FromIsCompleted();
        }

        public override Task<Boolean> OnNavigatingToNextAsync(InstallWizardState wizardState)
        {
            // If not all the devices have a license file, inform the user that they will not have a license.
            if (!Devices.All(device => device.HasLicense))
            {
                // Example: with 2 of 3 devices licensed the user gets a Yes/No question; No
                // returns false and keeps the wizard on this page, Yes falls through to the base
                // navigation.
                var applicationName = AcapInfoFactory.GetAcapName(wizardState.AcapType);
                var message = Resources.AddLicensesControlViewModel_DevicesWithoutLicense.FormatUI(applicationName);
                var result = viewService.ShowMessageBoxWithTelemetry(this, message, Resources.AddLicensesControlViewModel_MessageBoxTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, UserInteractionTelemetryResources.DevicesMissingLicenses);
                if (result == MessageBoxResult.No)
                {
                    // The user don't want to continue
                    return Task.FromResult(false);
                }
            }

            return base.OnNavigatingToNextAsync(wizardState);
        }

        public override void AppendToWizardData(InstallWizardState wizardState, WizardDirection direction)
        {
            Parameter.RequiresNotNull(wizardState);

            // A skipped page writes nothing, so any paths already on the wizard devices stay as
            // they are.
            if (!IsSkipped)
            {
                // Assign the license key files to the previously selected devices.
                foreach (var licenseModel in Devices)
                {
                    var device = FindDeviceForViewModel(wizardState.AllSelectedDevices, licenseModel);
                    device.LicenseKeyFilePath = licenseModel.LicenseKeyFilePath;
                }
            }
        }

        private static InstallWizardDevice FindDeviceForViewModel(IEnumerable<InstallWizardDevice> wizardDevices, DeviceLicenseViewModel deviceLicenseViewModel)
        {
            // First throws if no wizard device has the view model's id.
            return wizardDevices.First(device => device.DeviceId == deviceLicenseViewModel.DeviceId);
        }

        /// <summary>
        /// Command handler; an empty selection from the browser produces Ok and no message.
        /// </summary>
        private void AddLicenseKeyFiles()
        {
            Log.Info("ControlEvent - Add license key files");

            var paths = licenseKeyFileBrowser.RetrieveLicenses(this, initialDirectory);

            // At most one message is shown per batch of files, and Ok shows none.
            switch (AddLicenseKeyFiles(paths))
            {
                case AddLicenseKeyFilesResult.InvalidLicenseFile:
                    viewService.ShowMessageBoxWithTelemetry(this, Resources.AddLicensesControlViewModel_InvalidLicenseKey, Resources.AddLicensesControlViewModel_MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.InvalidLicenseKey);
                    break;

                case AddLicenseKeyFilesResult.DeviceNotFound:
                    viewService.ShowMessageBoxWithTelemetry(this, Resources.AddLicensesControlViewModel_DeviceLicenseMismatch, Resources.AddLicensesControlViewModel_MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.DeviceLicensesMismatch);
                    break;
            }
        }

        /// <summary>
        /// Every selected file is processed even after an error, so good files in a mixed batch are
        /// still assigned; the two flags only collect problems for a single result.
        /// </summary>
        private AddLicenseKeyFilesResult AddLicenseKeyFiles(IEnumerable<string> fileNames)
        {
            Boolean hasNoMatchingDevice = false;
            Boolean hasWrongAppId = false;

            foreach (var fileName in fileNames)
            {
                // Updated for every file, including rejected ones, so the next dialog opens where
                // the last file was picked.
                initialDirectory = Path.GetDirectoryName(fileName);

                // Read and parse the license file
                LicenseKeyFileInfo licenseKeyFile;
                try
                {
                    licenseKeyFile = licenseKeyFileParser.Parse(fileName);
                }
                catch (LicenseKeyParseException ex)
                {
                    // A file that cannot be parsed is reported the same way as one with the wrong
                    // application id.
                    Log.Warn("Could not parse license key file: {0}. {1}", fileName, ex);
                    hasWrongAppId = true;
                    continue;
                }

                // Return an error if the file has the wrong AppId
                if (licenseKeyFile.ApplicationId != acapId)
                {
                    Log.Warn("Wrong app id in license file: {0}", fileName);
                    hasWrongAppId = true;
                    continue;
                }

                // Find a device in the wizard data that matches the file and
                // set the license file property.
                var device = Devices.FirstOrDefault(device => device.MacAddress == licenseKeyFile.DeviceMacAddress);
                if (device is not null)
                {
                    Log.Info("Added license key file for {0}", device.MacAddress);
                    device.LicenseKeyFilePath = fileName;
                    OnPropertiesChanged(() => LicensedDevicesText);
                }
                else
                {
                    hasNoMatchingDevice = true;
                }
            }

            // An invalid file outranks a missing device: a batch with both problems reports only
            // InvalidLicenseFile.
            if (hasWrongAppId)
            {
                return AddLicenseKeyFilesResult.InvalidLicenseFile;
            }

            if (hasNoMatchingDevice)
            {
                return AddLicenseKeyFilesResult.DeviceNotFound;
            }

            return AddLicenseKeyFilesResult.Ok;
        }

        enum AddLicenseKeyFilesResult
        {
            Ok,
            InvalidLicenseFile,
            DeviceNotFound,
        }
    }
}
