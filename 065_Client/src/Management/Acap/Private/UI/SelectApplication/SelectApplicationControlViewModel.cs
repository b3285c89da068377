/*
 * Wizard page that lets the user pick either one of three bundled applications or a local .eap
 * file, and carries that choice into the shared InstallWizardState. ApplyWizardDataToPageAsync
 * loads the type, file path and license type from the state, and AppendToWizardData writes them
 * back. OnNavigatingToNextAsync writes the application name, version and id into the state: from
 * the parsed file for a local file, or from the type otherwise. The file browser records the
 * chosen path and switches the type to LocalFile. A parse failure shows a warning and returns
 * false, and the name, version and id fields are then left unchanged.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Management.Settings;
using Client.Properties;
using CA.Core.Acap;
using CA.Core.ApplicationSettings;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Common;

namespace Client.Management.Acap.Private.UI.SelectApplication
{
    internal class SelectApplicationControlViewModel : WizardPageViewModelBase<InstallWizardState>, ISelectApplicationControlViewModel
    {
        private readonly IProductInformation productInformation;
        private readonly IManagementUserSettings managementUserSettings;
        private readonly IViewService viewService;
        private readonly IAcapFileParser acapFileParser;
        /// <summary>
        /// Kept between the load and save of wizard data. OnNavigatingToNextAsync recomputes it,
        /// and AppendToWizardData copies whatever value it holds at that time.
        /// </summary>
        private LicenseType licenseType;

        public SelectApplicationControlViewModel(
            IManagementUserSettings managementUserSettings,
            IViewService viewService,
            IAcapFileParser acapFileParser,
            IProductInformation productInformation)
        {
            this.managementUserSettings = managementUserSettings;
            this.viewService = viewService;
            this.productInformation = productInformation;
            this.acapFileParser = acapFileParser;

            OpenFileBrowserCommand = new RelayCommand(OpenFileBrowser);
        }

        /// <summary>
        /// These static names are fixed strings, separate from the name that Converter derives for
        /// the wizard state.
        /// </summary>
        public static string Vmd2DisplayName { get; } = "TELVONEX Video Motion Detection 2";

        public static string Vmd4DisplayName { get; } = "TELVONEX Video Motion Detection 4";

        public static string MetadataDisplayName { get; } = "TELVONEX Video Content Stream";

        public override string Title => Resources.AcapWizard_Select_File;

        public override string TelemetryName => UserInteractionTelemetryResources.SelectApplicationControl;

        public ICommand OpenFileBrowserCommand { get; }

        public AcapType AcapType
        {
            get => Get<AcapType>();
            set
            {
                Set(value);
                // The four Is* flags and CanNavigateToNext are all derived from AcapType, so every
                // derived property is re-raised instead of just this one.
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsVideoMotionDetection2
        {
            get => AcapType == AcapType.VMD2;
            // Only a true value changes the type. Setting false reassigns the current type, which
            // lets these four flags act as one group of mutually exclusive options.
            set => AcapType = value ? AcapType.VMD2 : AcapType;
        }

        public bool IsVideoMotionDetection4
        {
            get => AcapType == AcapType.VMD4;
            set => AcapType = value ? AcapType.VMD4 : AcapType;
        }

        public bool IsVideoContentStream
        {
            get => AcapType == AcapType.VCS;
            set => AcapType = value ? AcapType.VCS : AcapType;
        }

        public bool IsLocalFile
        {
            get => AcapType == AcapType.LocalFile;
            set => AcapType = value ? AcapType.LocalFile : AcapType;
        }

        public string FileName
        {
            get => Get<string>();
            set => Set(value);
        }

        public override bool CanNavigateToPrevious => false;

        /// <summary>
        /// Choosing a bundled type is enough on its own. Otherwise a non-empty FileName is
        /// required, even if the file has not been parsed yet.
        /// </summary>
        public override bool CanNavigateToNext =>
            AcapType == AcapType.VMD4 ||
            AcapType == AcapType.VMD2 ||
            AcapType == AcapType.VCS ||
            !string.IsNullOrEmpty(FileName);

        public override Task ApplyWizardDataToPageAsync(InstallWizardState wizardState, WizardDirection direction)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(wizardState);

            AcapType = wizardState.AcapType;
            FileName = wizardState.LocalApplicationFilePath;
            // The license type has no property on this page, so it is held in the field until it
            // is written back.
            licenseType = wizardState.LicenseType;

            return Task.CompletedTask;
        }

        public override void AppendToWizardData(InstallWizardState wizardState, WizardDirection direction)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(wizardState);

            wizardState.LocalApplicationFilePath = FileName;
            wizardState.AcapType = AcapType;
            wizardState.LicenseType = licenseType;
        }

        public override Task<bool> OnNavigatingToNextAsync(InstallWizardState installWizardState)
        {
            installWizardState.AcapType = AcapType;

            // For example, a local file yields TrialOnly and VMD4 yields RequiresLicense. The
            // value is stored before parsing, so it is updated even when parsing fails.
            licenseType = AcapType == AcapType.LocalFile ? LicenseType.TrialOnly : LicenseType.RequiresLicense;

            // If we are installing a local acap file (not a stock one...), we need to check what application we have based on the parsing of it.
            if (AcapType == AcapType.LocalFile)
            {
                if (!TryParseLocalFileInfo(FileName, out AcapApplicationInfo applicationInfo))
                {
                    // On failure, the name, version and id in the state keep their earlier values,
                    // and the user has already been warned by TryParseLocalFileInfo.
                    return Task.FromResult(false);
                }

                // We need to fetch the application nice name and version, depending in AcapType.
                installWizardState.ApplicationNiceName = applicationInfo.AppName;
                installWizardState.LocalFileVersion = applicationInfo.ApplicationVersion;
                installWizardState.LocalFileId = applicationInfo.ApplicationId;
            }
            else
            {
                installWizardState.ApplicationNiceName = Converter.ToAcapApplicationNiceName(AcapType);
                // The version and id are cleared so that values from a previously parsed local
                // file do not carry over to a bundled application.
                installWizardState.LocalFileVersion = null;
                installWizardState.LocalFileId = null;
            }

            return Task.FromResult(true);
        }

        private void OpenFileBrowser(object parameter)
        {
            Log.Info("ControlEvent - Open file browser to get eap file");
            var openFileDialogSettings = new OpenFileDialogSettings
            {
                Title = Resources.AcapWizard_Select_File,
                DefaultExt = ".eap",
                Filter = Resources.SelectAcapFileControlViewModel_ApplicationFileFilter + "|*.eap|" + Resources.FileFilter_All_Files + "|*.*",
                InitialDirectory = managementUserSettings.DefaultAcapApplicationDirectory
            };
            // Only a true result counts as a chosen file. Any other result leaves the file name
            // and type unchanged.
            if (viewService.ShowOpenFileDialog(this, openFileDialogSettings) == true)
            {
                string fileName = openFileDialogSettings.FileName;
                
                // The chosen folder is remembered so that the next dialog opens there through
                // InitialDirectory.
                managementUserSettings.DefaultAcapApplicationDirectory = System.IO.Path.GetDirectoryName(fileName);
                FileName = fileName;
                // This also sets AcapType to LocalFile, which raises notifications for every
                // derived property.
                IsLocalFile = true;
            }
        }

        /// <summary>
        /// A null or blank name returns false without showing any message. Only
        /// AcapFileParseException is caught, so any other exception from the parser reaches the
        /// caller.
        /// </summary>
        private bool TryParseLocalFileInfo(string fileName, out AcapApplicationInfo result)
        {
            result = null;
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }

            try
            {
                result = acapFileParser.GetApplicationFileInfo(fileName);
                return true;
            }
            catch (AcapFileParseException e)
            {
                // The inner exception decides which message the user sees: a missing file gets the
                // missing-file message, and every other parse error gets the corrupted-file
                // message.
                if (e.InnerException is System.IO.FileNotFoundException)
                {
                    Log.Warn("Parsing of eap file failed. File not found:\n{0}\n{1}", fileName, e);
                    ShowAcapFileErrorWarning(Resources.Acap_File_Missing, UserInteractionTelemetryResources.FileNotFound);
                }
                else
                {
                    Log.Warn("Parsing of eap file failed:\n{0}\n{1}", fileName, e);
                    ShowAcapFileErrorWarning(Resources.Acap_File_Corrupted, UserInteractionTelemetryResources.FailedToParseFile);
                }

                return false;
            }
        }

        /// <summary>
        /// Shows an alert with the specified message.
        /// </summary>
        private void ShowAcapFileErrorWarning(string messageBoxText, string telemetryName)
        {
            // The dialog offers only an OK button and a warning icon, and it passes the telemetry
            // name so that each failure kind can be told apart.
            TelemetryViewServiceExtensions.ShowMessageBoxWithTelemetry(
                viewService,
                this,
                messageBoxText,
                caption: Resources.SelectApplicationControlViewModel_MessageBoxTitle,
                button: MessageBoxButton.OK,
                MessageBoxImage.Warning,
                telemetryName);
        }
    }
}
