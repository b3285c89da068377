/*
 * Runs a wizard page that imports a site designer project and maps its cameras onto discovered
 * devices. The project comes either by download with a project key or from a local .asda file.
 * ApplyWizardDataToPageAsync must run first: it skips the page unless the wizard is in site
 * designer mode, stores the shared WizardState and builds the filtered device query. On Next,
 * OnNavigatingToNextAsync calls ImportAsync, which gets and parses the project, writes its name,
 * cameras and schedules into WizardState, and then lets ApplyDataAsync give each device a list of
 * matching imported cameras with a preselection. A failure leaves a message in errorMessage, which
 * is shown in a message box.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Private;
using Telvonex.Core.Logging.Private;
using Client.Common.Cameras;
using Client.Common.ProjectImport;
using Client.Common.UI.Wizard;
using Telvonex.Core.Logging;
using Client.Properties;
using Microsoft.Win32;
using Telvonex.UI.Mvvm;

namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    internal class SiteDesignerImportViewModel : WizardPageViewModelBase<WizardState>, ISiteDesignerImportViewModel
    {
        private const string JsonFilter = "asda files(*.asda)|*.asda";
        private const string SiteDesignerPage = "http://sitedesigner.example";

        private readonly IViewService viewService;
        private readonly IImportProjectService importProjectService;

        /// <summary>
        /// Starting folder for the open-file dialog: the user's Personal folder at first, then the
        /// directory of the last file chosen in Browse.
        /// </summary>
        private string initialDirectory;

        /// <summary>
        /// Shared wizard state captured in ApplyWizardDataToPageAsync; the import steps read
        /// LicenseStatus from it and write the parsed project into it, so that method must have run
        /// before Next is pressed.
        /// </summary>
        private WizardState wizardState;

        private System.Collections.Generic.IEnumerable<IDiscoveredDeviceViewModel> cameras;

        /// <summary>
        /// Text shown after a failed import; the import steps set it on their failure paths, and it
        /// is never cleared between attempts.
        /// </summary>
        private string errorMessage;

        public SiteDesignerImportViewModel(IViewService viewService, IImportProjectService importProjectService)
	    {
            this.viewService = viewService;
            this.importProjectService = importProjectService;

            BrowseCommand = new RelayCommand(Browse);
            ShowSiteDesignerPageCommand = new RelayCommand(ShowSiteDesignerPage);

            initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Key mode is the default, so ImportAsync takes the download path unless the view
            // switches this off.
            IsKeySelected = true;
	    }

        public override string Title { get; } = Resources.ImportViewModel_Title_Import_Project;

        public override WizardNextButtonText NextButtonText { get { return WizardNextButtonText.Import; } }

        public string FilePath
        {
            get { return Get<string>(nameof(FilePath)); }
            set { Set(value, nameof(FilePath)); }
        }

        public bool IsLoading
        {
            get { return Get<bool>(nameof(IsLoading)); }
            set { Set(value, nameof(IsLoading)); }
        }

        public bool IsKeySelected
        {
            get { return Get<bool>(nameof(IsKeySelected)); }
            set { Set(value, nameof(IsKeySelected)); }
        }

        public string ProjectKey
        {
            get { return Get<string>(nameof(ProjectKey)); }
            set { Set(value, nameof(ProjectKey)); }
        }

        public ICommand BrowseCommand { get; }

        public ICommand ShowSiteDesignerPageCommand { get; }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // Outside site designer mode the page is only marked skipped; wizardState and cameras
            // keep whatever they held before.
            if (!wizardState.IsSiteDesigner)
            {
                IsSkipped = true;
                return Task.CompletedTask;
            }

            IsSkipped = false;
            this.wizardState = wizardState;
            // This query is lazy, so it is re-run over wizardState.Cameras at each Any and foreach
            // in ApplyDataAsync. It keeps only devices in Telvonex API mode that are not view areas or
            // audio devices.
            cameras = wizardState.Cameras.Where(cam => 
                        cam.Device.ApiMode == Telvonex.Net.ApiMode.Telvonex && 
                        !cam.Device.IsViewArea &&
                        cam.Device.ProductType != WindowsClientApi.DeviceHandling.Devices.ProductType.AudioDeviceOrChannel);

            IsLoading = false;

            // Returning from a later page clears the key and path, so the user must enter them
            // again before Next imports anything.
            if (direction == WizardDirection.Backwards)
            {
                ProjectKey = string.Empty;
                FilePath = string.Empty;
            }

            return Task.CompletedTask;
        }

        public override async Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
        {
            // The import runs only when the user presses Next, not when the page is shown.
            var success = await ImportAsync();
            if (!success)
            {
                // errorMessage was left by the step that failed; the same result is returned after
                // the box is closed.
                viewService.ShowMessageBox(
                    this,
                    errorMessage,
                    Resources.ImportViewModel_Title_Import_Project,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
            return success;
        }

        /// <summary>
        /// Nothing is appended here: the parse steps write ProjectName, AllSiteDesignerCameras and
        /// Schedules into the stored wizardState directly, and ApplyDataAsync sets the choices on
        /// the device view models.
        /// </summary>
        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }

        private async Task<bool> ImportAsync()
        {
            // IsLoading is set back to false on every return path below, whether the import
            // succeeds or fails.
            IsLoading = true;

            string response;

            // Key path: download, parse, then apply; each stage stops the chain and returns false
            // when it fails.
            if (IsKeySelected)
            {
                if (string.IsNullOrEmpty(ProjectKey))
                {
                    IsLoading = false;
                    errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_access_code;
                    return false;
                }

                // A null or empty response stops here; for a null result DownloadProjectAsync has
                // already set errorMessage.
                response = await DownloadProjectAsync();
                if (string.IsNullOrEmpty(response))
                {
                    IsLoading = false;
                    return false;
                }

                var parseSuccess = await ParseResponseAsync(response);
                if (!parseSuccess)
                {
                    IsLoading = false;
                    return false;
                }

                var applySuccess = await ApplyDataAsync();
                IsLoading = false;
                return applySuccess;
            }

            // File path: an empty path fails at once; otherwise the file is parsed and then
            // applied to the devices.
            if (string.IsNullOrEmpty(FilePath))
            {
                IsLoading = false;
                errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_file_directory;
                return false;
            }

            var fileParseSuccess = await ParseFileAsync();
            if (!fileParseSuccess)
            {
                IsLoading = false;
                return false;
            }

            var fileApplySuccess = await ApplyDataAsync();
            IsLoading = false;
            return fileApplySuccess;
        }

        private Task<bool> ApplyDataAsync()
        {
            // Both checks run before any device is touched, and each fails with its own message:
            // first when the import has no cameras, then when no eligible device exists.
            // AllSiteDesignerCameras was just written by the parse step.
            if (!wizardState.AllSiteDesignerCameras.Any())
            {
                Log.Warn(Resources.ImportProjectPageViewModel_No_cameras_in_imported_project);
                errorMessage = Resources.ImportProjectPageViewModel_No_cameras_in_imported_project;
                return Task.FromResult(false);
            }

            // cameras is the lazy filter built in ApplyWizardDataToPageAsync, evaluated here
            // against the current contents of wizardState.Cameras.
            if (!cameras.Any())
            {
                Log.Warn(Resources.ImportProjectPageViewModel_No_TELVONEX_camera_to_apply_the_project_on);
                errorMessage = Resources.ImportProjectPageViewModel_No_TELVONEX_camera_to_apply_the_project_on;
                return Task.FromResult(false);
            }

            foreach (var camera in cameras)
            {
                // The first pass compares models with all whitespace removed and ignoring case, so
                // a device model "M 3045-V" matches an imported "m3045-v".
                var comparemodel = GetComparableModel(camera.Model);
                var d = wizardState.AllSiteDesignerCameras.Where(cam => GetComparableModel(cam.Model).Equals(comparemodel, StringComparison.OrdinalIgnoreCase)).ToList();

                // If not find exact match model, try with model whitout HW-suffix (-A, -E etc)
                if (!d.Any())
                {
                    // The second pass compares only the part before the first hyphen: "M3045-V"
                    // and "M3045-E" both become "M3045" and match each other.
                    comparemodel = GetModelWithoutSuffix(camera.Model);
                    d = wizardState.AllSiteDesignerCameras.Where(cam => GetModelWithoutSuffix(cam.Model).Equals(comparemodel, StringComparison.OrdinalIgnoreCase)).ToList();
                }

                if (!d.Any())
                {
                    // With no model match at all, the device is offered every imported camera with
                    // NullCamera first, and NullCamera is selected by default.
                    var cameraChoices = new System.Collections.Generic.List<SiteDesignerCamera>(wizardState.AllSiteDesignerCameras);
                    cameraChoices.Insert(0, SiteDesignerCamera.NullCamera);

                    camera.SiteDesignerCameras = cameraChoices;
                    camera.SelectedSiteDesignerCamera = SiteDesignerCamera.NullCamera;
                }
                else
                {
                    // Adding empty device to be able to skip camera config
                    d.Insert(0, SiteDesignerCamera.NullCamera);
                    camera.SiteDesignerCameras = d;
                    // The first choice is an imported camera whose Name, converted to
                    // CameraDisplayName, equals the device's DisplayName.
                    var camFoundValue = d.FirstOrDefault(cam => (CameraDisplayName)cam.Name == camera.DisplayName);

                    // Try to use only device with same model
                    if (camFoundValue == null)
                    {
                        // Empty and only one value
                        camFoundValue = d.Count == 2 ? d.FirstOrDefault(cam => !string.IsNullOrEmpty(cam.DisplayName)) : SiteDesignerCamera.NullCamera;
                    }
                    // With exactly one model match, d has two entries (NullCamera plus that
                    // match), and the first entry with a non-empty DisplayName is chosen. With two
                    // or more matches no guess is made, and NullCamera is selected.
                    camera.SelectedSiteDesignerCamera = camFoundValue;
                }
            }

            // This returns true even when every device ended with NullCamera selected.
            return Task.FromResult(true);
        }

        private static string GetComparableModel(string model)
        {
            // Strips every run of whitespace, so " M 30 45 " becomes "M3045"; case is left as is,
            // and the callers compare ignoring case.
            return System.Text.RegularExpressions.Regex.Replace(model, @"\s+", "");
        }

        private static string GetModelWithoutSuffix(string model)
        {
            var comparemodel = GetComparableModel(model);
            var index = comparemodel.IndexOf("-", StringComparison.Ordinal);
            // index <= 0 covers both no hyphen (-1) and a leading hyphen (0); both return the
            // whole stripped model, so "-X" stays "-X".
            return index <= 0 ? comparemodel : comparemodel.Substring(0, index);
        }

        private async Task<string> DownloadProjectAsync()
        {
            try
            {
                // Uses the server id from the stored license status and the entered key; the call
                // cannot be cancelled from this page.
                var response = await importProjectService.GetSiteDesignerProjectAsync(wizardState.LicenseStatus.ServerId, ProjectKey, System.Threading.CancellationToken.None);
                if (response != null)
                {
                    return response;
                }

                // A null reply is reported as an invalid project key.
                errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_access_code;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Non-fatal failures of the call are logged and reported as the server being
                // unreachable; fatal ones are not caught.
                Log.Warn("Failed to get response. {0}", ex);
                errorMessage = Resources.ImportProjectPageViewModel_Could_not_contact_internet_server;
            }
            // null tells ImportAsync to return false without parsing.
            return null;
        }

        private async Task<bool> ParseResponseAsync(string response)
        {
            try
            {
                var project = await SiteDesignerProjectParser.ParseResponseAsync(response);
                // A null project is reported as a bad key rather than as a parse error.
                if (project == null)
                {
                    Log.Info("Invalid project key: {0}", ProjectKey);
                    errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_access_code;
                    return false;
                }

                // Overwrites any project kept from an earlier import before ApplyDataAsync reads
                // AllSiteDesignerCameras.
                wizardState.ProjectName = project.ProjectName;
                wizardState.AllSiteDesignerCameras = project.SiteDesignerCameras;
                wizardState.Schedules = project.Schedules;
                return true;
            }
            catch (SerializationException ex)
            {
                Log.Warn("Failed to parse response. {0}", ex);
                errorMessage = Resources.ImportProjectPageViewModel_Downloaded_project_file_is_corrupt;
            }
            catch (VersionException ex)
            {
                Log.Warn("Invalid version number. {0}", ex);
                // IsSiteDesignerVersionOld has three states: true selects the new-export message,
                // false the update message, and null is reported as a corrupt download.
                if (ex.IsSiteDesignerVersionOld == true)
                {
                    errorMessage = Resources.ImportProjectPageViewModel_Version_not_valid_new_export;
                    
                }
                else if (ex.IsSiteDesignerVersionOld == false)
                {
                    errorMessage = Resources.ImportProjectPageViewModel_Version_not_valid_update_ACS;
                }
                else
                {
                    errorMessage = Resources.ImportProjectPageViewModel_Downloaded_project_file_is_corrupt;
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // The general handler comes last so the specific messages above take precedence;
                // fatal exceptions pass through to the caller.
                Log.Warn("Failed to parse response. {0}", ex);
                errorMessage = Resources.ImportProjectPageViewModel_Unable_to_parse_downloaded_project_file;
            }

            return false;
        }

        private async Task<bool> ParseFileAsync()
        {
            try
            {
                // The check is case-sensitive, so a path ending in ".ASDA" is rejected before any
                // read.
                if (!FilePath.EndsWith(".asda"))
                {
                    Log.Warn(Resources.ImportProjectPageViewModel_Unexpected_file_ending);
                    errorMessage = Resources.ImportProjectPageViewModel_Unexpected_file_ending;
                    return false;
                }

                // Reading and parsing happen in SiteDesignerProjectParser; the catches below turn
                // its file-system and format exceptions into messages.
                var project = await SiteDesignerProjectParser.ParseFileAsync(FilePath);
                if (project == null)
                {
                    Log.Warn("Unexpected file stucture");
                    errorMessage = Resources.ImportProjectPageViewModel_Unexpected_file_content;
                    return false;
                }

                wizardState.ProjectName = project.ProjectName;
                wizardState.AllSiteDesignerCameras = project.SiteDesignerCameras;
                wizardState.Schedules = project.Schedules;
                return true;
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Info("No permission to read project file. {0}", ex);
                errorMessage = Resources.ImportProjectPageViewModel_No_permissions_to_read_project_file;
            }
            catch (DirectoryNotFoundException ex)
            {
                Log.Info("Invalid directory to project file. {0}", ex);
                errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_file_directory;
            }
            catch (NotSupportedException ex)
            {
                Log.Info("Invalid directory to project file. {0}", ex);
                // A path in an unsupported format gets the same message as a missing directory.
                errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_file_directory;
            }
            catch (FileNotFoundException ex)
            {
                Log.Info("Invalid project file path. {0}", ex);
                errorMessage = Resources.ImportProjectPageViewModel_Project_file_not_found;
            }
            catch (SerializationException ex)
            {
                Log.Warn("Failed to parse file. {0}", ex);
                errorMessage = Resources.ImportProjectPageViewModel_Corrupt_project_file;
            }
            catch (VersionException ex)
            {
                Log.Warn("Invalid version number. {0}", ex);
                // This uses the same three-way version mapping as the download path, with the file
                // variants of the messages and null reported as a corrupt file.
                if (ex.IsSiteDesignerVersionOld == true)
                {
                    errorMessage = Resources.ImportProjectPageViewModel_Version_file_not_valid_new_export;

                }
                else if (ex.IsSiteDesignerVersionOld == false)
                {
                    errorMessage = Resources.ImportProjectPageViewModel_Version_file_not_valid_update_ACS;
                }
                else
                {
                    errorMessage = Resources.ImportProjectPageViewModel_Corrupt_project_file;
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to find or parse file. {0}", ex);
                errorMessage = Resources.ImportProjectPageViewModel_Unable_to_find_or_parse_project_file;
            }
            return false;
        }

        private void Browse()
        {
            // The dialog opens at the current FilePath when one is set, otherwise at
            // initialDirectory; RestoreDirectory asks it to restore the process's current
            // directory after closing.
            var dialogSettings = new OpenFileDialogSettings
            {
                InitialDirectory = string.IsNullOrEmpty(FilePath) ? initialDirectory : FilePath,
                RestoreDirectory = true,
                Filter = JsonFilter
            };

            var canceled = viewService.ShowOpenFileDialog(this, dialogSettings);
            // Only a true result goes on; false or null leaves FilePath and initialDirectory
            // unchanged.
            if (canceled != true)
            {
                return;
            }

            FilePath = dialogSettings.FileName;
            // The next browse starts in the folder of this file.
            initialDirectory = Path.GetDirectoryName(FilePath);
        }

        private static void ShowSiteDesignerPage()
        {
            try
            {
                // A failure to start is only logged, so the page keeps working.
                Process.Start(SiteDesignerPage);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info("Could not open webpage. {0}", ex);
            }
        }
    }
}
