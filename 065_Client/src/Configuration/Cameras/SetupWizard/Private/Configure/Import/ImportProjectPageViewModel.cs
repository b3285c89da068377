/*
 * Drives a camera setup wizard page that imports a project, either by downloading it with a
 * project key or by reading a chosen .asda file, and then offers the project's cameras to each
 * wizard camera. ImportAsync runs the steps in order (download, parse, apply). Each helper reports
 * failure by setting WarningText and calling CancelImport, which sets isCanceled, and ImportAsync
 * checks that flag after every await. The shared projectState receives the parsed name, cameras
 * and schedules, and ApplyDataAsync reads them back. When both a key and a file are given,
 * failures on the key path are held back so the file path can still run.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras;
using Client.Common.ProjectImport;
using Client.Properties;
using Client.Themes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using static Telvonex.Core.Logging.Log;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import
{
    /// <summary>
    /// Acts as one import plugin: the host hands over wizard and project state through NavigatedTo
    /// or NavigateToPageAsync, and NavigateFromPageAsync then runs the import.
    /// </summary>
    internal class ImportProjectPageViewModel : ViewModelBase, IImportProjectPlugin
    {
        /// <summary>
        /// Open-file dialog filter that lists only .asda files.
        /// </summary>
        private const string JsonFilter = "asda files(*.asda)|*.asda";
        private const string SiteDesignerPage = "http://sitedesigner.example";
        private readonly IViewService viewService;
        private readonly IImportProjectService importProjectService;
        private string initialDirectory;
        private ServerId serverId;
        /// <summary>
        /// Set by CancelImport, whether it comes from the cancel command or from a failing helper,
        /// and cleared at the start of each import; ImportAsync stops at its next check once it is
        /// true.
        /// </summary>
        private bool isCanceled;
        /// <summary>
        /// True only when both ProjectKey and FilePath are non-empty; while set, key-path failures
        /// do not cancel, so the file path still runs, and file-path warnings collapse to a generic
        /// message.
        /// </summary>
        private bool tryBoth;
        /// <summary>
        /// Deferred LINQ query over the wizard's cameras that keeps only those whose ApiMode is
        /// Actual; it is re-evaluated on each enumeration, so ApplyDataAsync sees the collection as
        /// it is then.
        /// </summary>
        private IEnumerable<IConfigureDiscoveredCamera> cameras;
        private ImportProjectState projectState;
        /// <summary>
        /// Replaced on each import; its token goes only to the download, and CancelImport cancels
        /// it.
        /// </summary>
        private CancellationTokenSource cts;

        public string Title { get; } = Resources.ImportViewModel_Title_Import_Project;
        public ICommand SwitchPageCommand { get; set; }
        public ImportProjectPluginOrder ImportOrder { get; }

        public string FilePath
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string ProjectKey
        {
            get => Get<string>();
            set => Set(value);
        }

        public string StatusText
        {
            get => Get<string>();
            set => Set(value);
        }

        public string WarningText
        {
            get => Get<string>();
            set => Set(value);
        }

        public ICommand BrowseCommand { get; }
        public ICommand CancelImportCommand { get; }
        public ICommand ShowSiteDesignerPageCommand { get; }

        public ImportProjectPageViewModel(IViewService viewService, IImportProjectService importProjectService)
        {
            this.viewService = viewService;
            this.importProjectService = importProjectService;
            BrowseCommand = new RelayCommand(Browse);
            CancelImportCommand = new RelayCommand(CancelImport);
            ShowSiteDesignerPageCommand = new RelayCommand(ShowSiteDesignerPage);
            this.initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// Runs the whole import when leaving the page, and the result decides whether the host
        /// switches pages; the stored projectState is filled, not the state argument.
        /// </summary>
        public async Task<bool> NavigateFromPageAsync(ImportProjectState state)
        {
            return await ImportAsync();
        }

        /// <summary>
        /// Prepares the page when the host switches to it from another plugin; it leaves serverId
        /// as an earlier NavigatedTo set it.
        /// </summary>
        public Task NavigateToPageAsync(SetupWizardState wizardState, ImportProjectState state)
        {
            projectState = state;
            cameras = wizardState.CamerasToConfigure.Where(cam => cam.Camera.ApiMode == Telvonex.Net.ApiMode.Actual);
            return Task.CompletedTask;
        }

        public void NavigatedTo(SetupWizardState wizardState, ImportProjectState state)
        {
            serverId = wizardState.ServerId;
            cameras = wizardState.CamerasToConfigure.Where(cam => cam.Camera.ApiMode == Telvonex.Net.ApiMode.Actual);
            projectState = state;
        }

        public void NavigatedFrom(SetupWizardState state)
        {

        }

        public void InitiateCamera(IConfigureDiscoveredCamera camera)
        {
            
        }

        private async Task<bool> ImportAsync()
        {
            // A fresh source for each run, so a token cancelled by an earlier run does not abort
            // this download.
            cts = new CancellationTokenSource();

            IsLoading = true;
            isCanceled = false;
            tryBoth = false;
            WarningText = string.Empty;

            // With neither input there is nothing to import; CancelImport here also clears
            // IsLoading and StatusText.
            if (string.IsNullOrEmpty(ProjectKey) && string.IsNullOrEmpty(FilePath))
            {
                WarningText = Resources.ImportProjectPageViewModel_Invalid_project_access_code;
                CancelImport();
                return false;
            }

            // Both inputs given: the key is tried first and the file is the fallback.
            if (!string.IsNullOrEmpty(ProjectKey) && !string.IsNullOrEmpty(FilePath))
            {
                tryBoth = true;
            }

            if (!string.IsNullOrEmpty(ProjectKey))
            {
                StatusText = Resources.ImportProjectPageViewModel_Downloading_project;
                string response = await DownloadProjectAsync();
                // Checked after every await because a failing helper (without tryBoth) or the
                // cancel command sets isCanceled; calling CancelImport again only resets the
                // loading state.
                if (isCanceled)
                {
                    CancelImport();
                    return false;
                }

                StatusText = Resources.ImportProjectPageViewModel_Parsing;
                await ParseResponseAsync(response);
                if (isCanceled)
                {
                    CancelImport();
                    return false;
                }

                StatusText = Resources.ImportProjectPageViewModel_Applying;
                bool success = await ApplyDataAsync();
                if (isCanceled)
                {
                    CancelImport();
                    return false;
                }

                if (success)
                {
                    IsLoading = false;
                    StatusText = string.Empty;
                    WarningText = string.Empty;
                    tryBoth = false;
                    return true;
                }

                // With no file to fall back to, a failed apply ends here, and ApplyDataAsync has
                // already set the warning.
                if (!tryBoth)
                {
                    IsLoading = false;
                    StatusText = string.Empty;
                    return false;
                }
            }

            // Try to parse file

            StatusText = Resources.ImportProjectPageViewModel_Parsing;
            // Reached when only a file is given, or when both are given and the key path did not
            // succeed.
            await ParseFileAsync();
            // No CancelImport here because ParseFileAsync has already called it on each of its
            // failures.
            if (isCanceled)
            {
                return false;
            }

            StatusText = Resources.ImportProjectPageViewModel_Applying;
            bool res = await ApplyDataAsync();
            if (isCanceled)
            {
                return false;
            }

            IsLoading = false;
            StatusText = string.Empty;
            if (!res)
            {
                return false;
            }

            WarningText = string.Empty;
            return true;
        }

        /// <summary>
        /// Cancels the running download, if any, and resets the loading state; WarningText is left
        /// alone so a failure message stays visible.
        /// </summary>
        private void CancelImport()
        {
            if (cts != null && !cts.IsCancellationRequested)
            {
                cts.Cancel();
            }

            isCanceled = true;
            IsLoading = false;
            StatusText = string.Empty;
        }

        /// <summary>
        /// Fills each wizard camera's choice list from the imported cameras; it runs synchronously
        /// and wraps its result in a completed task, returning false with a warning when the
        /// project has no cameras or no wizard camera is in Actual mode.
        /// </summary>
        private Task<bool> ApplyDataAsync()
        {
            if (!projectState.AllSiteDesignerCameras.Any())
            {
                Warn(Resources.ImportProjectPageViewModel_No_cameras_in_imported_project);
                WarningText = Resources.ImportProjectPageViewModel_No_cameras_in_imported_project;

                return Task.FromResult(false);
            }

            if (!cameras.Any())
            {
                Warn(Resources.ImportProjectPageViewModel_No_TELVONEX_camera_to_apply_the_project_on);
                WarningText = Resources.ImportProjectPageViewModel_No_TELVONEX_camera_to_apply_the_project_on;

                return Task.FromResult(false);
            }

            foreach (IConfigureDiscoveredCamera camera in cameras)
            {
                // Candidates are the imported cameras whose Model equals this camera's Model.
                List<SiteDesignerCamera> filteredCameras = projectState.AllSiteDesignerCameras
                    .Where(cam => cam.Model.Equals(camera.Model)).ToList();

                // With no model match, every imported camera is offered after NullCamera, and
                // NullCamera is selected.
                if (!filteredCameras.Any())
                {
                    // No match -> show all
                    filteredCameras = new List<SiteDesignerCamera>(projectState.AllSiteDesignerCameras);
                    filteredCameras.Insert(0, SiteDesignerCamera.NullCamera);
                    camera.SiteDesignerCameras = filteredCameras;
                    camera.SelectedSiteDesignerCamera = SiteDesignerCamera.NullCamera;
                }
                else
                {
                    // Match -> find exact match, select none if there are more than 1 match, select the only one if there is one match
                    filteredCameras.Insert(0, SiteDesignerCamera.NullCamera); // Add a null camera to reset
                    camera.SiteDesignerCameras = filteredCameras;

                    // An imported camera whose Name equals this camera's DisplayName is preferred
                    // over the count rule below.
                    SiteDesignerCamera selectedCamera = filteredCameras.FirstOrDefault(cam => cam.Name == camera.DisplayName);
                    if (selectedCamera == null)
                    {
                        // The list holds NullCamera plus the matches, so a count of 2 means
                        // exactly one model match; for example, three matching models with no name
                        // match give a count of 4 and NullCamera is selected, while a single match
                        // gives 2 and that camera is chosen.
                        if (filteredCameras.Count != 2)
                        {
                            selectedCamera = SiteDesignerCamera.NullCamera; // None or more than 1 cameras found
                        }
                        else
                        {
                            // Default to selecting the non NullCamera
                            selectedCamera = filteredCameras.FirstOrDefault(cam => !string.IsNullOrEmpty(cam.DisplayName));
                        }
                    }

                    camera.SelectedSiteDesignerCamera = selectedCamera;
                }
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns the service's response, or an empty string when it returned null or threw;
        /// without tryBoth those cases also set a warning and cancel, while with tryBoth they stay
        /// silent so the file fallback can run.
        /// </summary>
        private async Task<string> DownloadProjectAsync()
        {
            try
            {
                // The token lets CancelImport abort the request.
                string response = await importProjectService.GetSiteDesignerProjectAsync(serverId, ProjectKey, cts.Token);
                if (response != null)
                {
                    return response;
                }

                if (!tryBoth)
                {
                    WarningText = Resources.ImportProjectPageViewModel_Invalid_project_access_code;
                    CancelImport();
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Warn("Failed to get response. {0}", e);
                if (!tryBoth)
                {
                    WarningText = Resources.ImportProjectPageViewModel_Could_not_contact_internet_server;
                    CancelImport();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Turns the downloaded text into a project and copies its name, cameras and schedules into
        /// projectState; every failure sets a warning but cancels only without tryBoth.
        /// </summary>
        private async Task ParseResponseAsync(string response)
        {
            // An empty response with tryBoth means the download already failed silently; without
            // tryBoth an empty response never gets here, because the download has cancelled and
            // ImportAsync returns first.
            if (string.IsNullOrEmpty(response) && tryBoth)
            {
                return;
            }

            try
            {
                // SerializationException and VersionException are caught before the general
                // handler, which takes any other non-fatal error.
                SiteDesignerProject project = await SiteDesignerProjectParser.ParseResponseAsync(response);
                if (project == null)
                {
                    Info("Invalid project key: {0}", ProjectKey);
                    WarningText = Resources.ImportProjectPageViewModel_Invalid_project_access_code;
                    if (!tryBoth)
                    {
                        CancelImport();
                    }
                    return;
                }

                projectState.ProjectName = project.ProjectName;
                projectState.AllSiteDesignerCameras = project.SiteDesignerCameras;
                projectState.Schedules = project.Schedules;
            }
            catch (SerializationException e)
            {
                Warn("Failed to parse response. {0}", e);
                WarningText = Resources.ImportProjectPageViewModel_Downloaded_project_file_is_corrupt;
                if (!tryBoth)
                {
                    CancelImport();
                }
            }
            catch (VersionException e)
            {
                Warn("Invalid version number. {0}", e);
                // IsSiteDesignerVersionOld is compared with true and false separately: true picks
                // the new-export message, false the update message, and any other value falls back
                // to the corrupt-file message.
                if (e.IsSiteDesignerVersionOld == true)
                {
                    WarningText = Resources.ImportProjectPageViewModel_Version_not_valid_new_export;
                }
                else if (e.IsSiteDesignerVersionOld == false)
                {
                    WarningText = Resources.ImportProjectPageViewModel_Version_not_valid_update_ACS;
                }
                else
                {
                    WarningText = Resources.ImportProjectPageViewModel_Downloaded_project_file_is_corrupt;
                }
                if (!tryBoth)
                {
                    CancelImport();
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Warn("Failed to parse response. {0}", e);
                WarningText = Resources.ImportProjectPageViewModel_Unable_to_parse_downloaded_project_file;
                if (!tryBoth)
                {
                    CancelImport();
                }
            }
        }

        /// <summary>
        /// Reads and parses the file at FilePath into projectState; every failure cancels because
        /// the file is the last source tried, and most messages go through SetWarningText.
        /// </summary>
        private async Task ParseFileAsync()
        {
            try
            {
                // FilePath is non-empty whenever this runs, since ImportAsync reaches the file
                // path only when a file was given; EndsWith is case-sensitive, so a name ending in
                // ".ASDA" is rejected before any file access.
                if (!FilePath.EndsWith(".asda"))
                {
                    Warn(Resources.ImportProjectPageViewModel_Unexpected_file_ending);
                    SetWarningText(Resources.ImportProjectPageViewModel_Unexpected_file_ending);
                    CancelImport();
                    return;
                }

                SiteDesignerProject project = await SiteDesignerProjectParser.ParseFileAsync(FilePath);
                if (project == null)
                {
                    Warn("Unexpected file stucture");
                    SetWarningText(Resources.ImportProjectPageViewModel_Unexpected_file_content);
                    CancelImport();
                    return;
                }

                projectState.ProjectName = project.ProjectName;
                projectState.AllSiteDesignerCameras = project.SiteDesignerCameras;
                projectState.Schedules = project.Schedules;

            }
            catch (UnauthorizedAccessException e)
            {
                Info("No permission to read project file. {0}", e);
                SetWarningText(Resources.ImportProjectPageViewModel_No_permissions_to_read_project_file);
                CancelImport();
            }
            catch (DirectoryNotFoundException e)
            {
                Info("Invalid directory to project file. {0}", e);
                SetWarningText(Resources.ImportProjectPageViewModel_Invalid_project_file_directory);
                CancelImport();
            }
            catch (NotSupportedException e)
            {
                // NotSupportedException is reported the same way as a missing directory.
                Info("Invalid directory to project file. {0}", e);
                SetWarningText(Resources.ImportProjectPageViewModel_Invalid_project_file_directory);
                CancelImport();
            }
            catch (FileNotFoundException e)
            {
                Info("Invalid project file path. {0}", e);
                SetWarningText(Resources.ImportProjectPageViewModel_Project_file_not_found);
                CancelImport();
            }
            catch (SerializationException e)
            {
                Warn("Failed to parse file. {0}", e);
                SetWarningText(Resources.ImportProjectPageViewModel_Corrupt_project_file);
                CancelImport();
            }
            catch (VersionException e)
            {
                Warn("Invalid version number. {0}", e);
                // Assigned directly rather than through SetWarningText, so the specific version
                // message shows even when both sources were tried.
                if (e.IsSiteDesignerVersionOld == true)
                {
                    WarningText = Resources.ImportProjectPageViewModel_Version_file_not_valid_new_export;
                }
                else if (e.IsSiteDesignerVersionOld == false)
                {
                    WarningText = Resources.ImportProjectPageViewModel_Version_file_not_valid_update_ACS;
                }
                else
                {
                    WarningText = Resources.ImportProjectPageViewModel_Corrupt_project_file;
                }
                CancelImport();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Warn("Failed to find or parse file. {0}", e);
                SetWarningText(Resources.ImportProjectPageViewModel_Unable_to_find_or_parse_project_file);
                CancelImport();
            }
        }

        /// <summary>
        /// With tryBoth the key path has already failed by the time the file path runs, so one
        /// generic import-failed message replaces the file-specific one.
        /// </summary>
        private void SetWarningText(string warning)
        {
            WarningText = tryBoth ? Resources.ImportProjectPageViewModel_Import_failed : warning;
        }

        private void Browse()
        {
            OpenFileDialogSettings settings = new OpenFileDialogSettings();
            // Starts from the current file path when one is set, otherwise from the last used
            // directory, which is initially the user's personal folder.
            settings.InitialDirectory = string.IsNullOrEmpty(FilePath) ? initialDirectory : FilePath;
            settings.RestoreDirectory = true;
            settings.Filter = JsonFilter;

            // Only a true result counts; any other result leaves FilePath unchanged.
            if (viewService.ShowOpenFileDialog(this, settings) != true)
            {
                return;
            }

            FilePath = settings.FileName;
            // Remembers the chosen file's folder for the next browse.
            initialDirectory = Path.GetDirectoryName(FilePath);
        }

        /// <summary>
        /// Opens the SiteDesignerPage address through Process.Start; non-fatal failures are only
        /// logged.
        /// </summary>
        private static void ShowSiteDesignerPage()
        {
            try
            {
                Process.Start(SiteDesignerPage);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Info("Could not open webpage. {0}", e);
            }
        }
    }
}
