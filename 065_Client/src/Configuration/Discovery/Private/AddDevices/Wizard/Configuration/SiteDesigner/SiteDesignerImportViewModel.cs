#nullable disable
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.IO;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Net;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CA.Core.Processes;
using Client.Common.ProjectImport;
using Client.Common.UI.Wizard;
using Client.Common.Telemetering;
using Client.Properties;
using Newtonsoft.Json;
using WindowsClientApi.Services.SiteDesigner;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner;

/// <summary>
/// Represents a View Model for ImportProjectView.
/// </summary>
internal class SiteDesignerImportViewModel : WizardPageViewModelBase<WizardState>, ISiteDesignerImportViewModel
{
    /// <summary>
    /// Filter format is "description|pattern", as the open-file dialog expects.
    /// </summary>
    private const string JsonFilter = "Northwind Site Designer files(*.asds)|*.asds";
    private const string SiteDesignerPage = "http://sitedesigner.example";

    /// <summary>
    /// Project keys must start with this prefix to be downloaded. Other keys are refused before any
    /// request.
    /// </summary>
    private const string ProjectKeyStarterV2 = "B";

    private readonly IViewService viewService;
    private readonly IImportProjectService importProjectService;
    private readonly IProcessService processService;
    private string initialDirectory;
    private WizardState wizardState;
    private string errorMessage;
    private string telemetryName;
    private IList<IDiscoveredDeviceViewModel> devices = new List<IDiscoveredDeviceViewModel>();

    public override string Title { get; } = Resources.ImportViewModel_Title_Import_Project;

    /// <summary>
    /// Initialize a new instance of the <see cref="SiteDesignerImportViewModel"/> class.
    /// </summary>
    /// <param name="viewService">Opens a dialog to browse files.</param>
    /// <param name="importProjectService">Parses .asds files.</param>
    /// <param name="processService">Opens processes in windows.</param>
    public SiteDesignerImportViewModel(IViewService viewService, IImportProjectService importProjectService, IProcessService processService)
    {
        this.viewService = viewService;
        this.importProjectService = importProjectService;
        this.processService = processService;

        BrowseCommand = new RelayCommand(Browse);
        ShowSiteDesignerPageCommand = new RelayCommand(ShowSiteDesignerPage);

        initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        // Key entry is the default import mode.
        IsKeySelected = true;
    }

    public override string TelemetryName => UserInteractionTelemetryResources.SiteDesignerImport;

    public override WizardNextButtonText NextButtonText => WizardNextButtonText.Import;

    /// <summary>
    /// Gets or sets the file path the input project .asds file must be located in.
    /// </summary>
    public string FilePath
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets whether or not the parsing is currently running.
    /// </summary>
    public bool IsLoading
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or set whether or not the user has selected the site designer project key radio button.
    /// </summary>
    public bool IsKeySelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the SiteDesigner Project key
    /// </summary>
    /// <value> entered project key</value>
    public string ProjectKey
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets the command that opens a dialog to browse files.
    /// </summary>
    public ICommand BrowseCommand { get; }

    /// <summary>
    /// Gets the command that navigates to the site designer page.
    /// </summary>
    public ICommand ShowSiteDesignerPageCommand { get; }

    /// <summary>
    /// The wizard page is about to be shown, prepare it with the current data.
    /// </summary>
    public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
    {
        // A skipped page does not store wizardState, so the import methods must only run after a
        // non-skipped visit.
        if (!wizardState.IsSiteDesigner)
        {
            IsSkipped = true;
            return Task.CompletedTask;
        }

        IsSkipped = false;

        this.wizardState = wizardState;

        //Devices that can be configured by a SiteDesigner project
        devices = wizardState
            .Cameras
            .Where(cam => cam.Device.ApiMode is ApiMode.SiteDesigner or ApiMode.Multifunctional)
            .ToList();

        // The list is rebuilt on every visit, so these entries are added to a fresh list each
        // time.
        foreach (var source in wizardState.Devices)
        {
            devices.Add(source);
        }

        IsLoading = false;

        // Key and path are cleared only when arriving forward. Coming back keeps what the user
        // entered.
        if (direction == WizardDirection.Forward)
        {
            ProjectKey = string.Empty;
            FilePath = string.Empty;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Is called when navigating to the next page, import project data.
    /// </summary>
    public override async Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
    {
        // errorMessage and telemetryName hold whatever the failing step set last. They are shown
        // only when the import fails.
        var success = await ImportAsync();
        if (!success)
        {
            viewService.ShowMessageBoxWithTelemetry(this,
                errorMessage,
                Resources.ImportViewModel_Title_Import_Project,
                MessageBoxButton.OK,
                MessageBoxImage.Error, telemetryName ?? string.Empty);
        }

        return success;
    }

    /// <summary>
    /// The wizard is about to move on to the next page, Update it with any new changes the user has made in this wizard page.
    /// </summary>
    public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
    {
    }

    /// <summary>
    /// Import the project, either downloaded with the project key or read from the selected file,
    /// and apply it to the devices.
    /// </summary>
    private async Task<bool> ImportAsync()
    {
        // Every return path below resets IsLoading to false before leaving.
        IsLoading = true;

        if (IsKeySelected)
        {
            // An empty key is rejected as an invalid access code without contacting the service.
            if (string.IsNullOrEmpty(ProjectKey))
            {
                IsLoading = false;
                errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_access_code;
                telemetryName = UserInteractionTelemetryResources.InvalidProjectAccessCode;

                return false;
            }

            var response = await DownloadProjectAsync();
            // DownloadProjectAsync has already set errorMessage and telemetryName, so this returns
            // without setting them again.
            if (string.IsNullOrEmpty(response))
            {
                IsLoading = false;
                return false;
            }

            // ParseResponseAsync sets its own error on failure and leaves wizardState unchanged.
            if (!await ParseResponseAsync(response))
            {
                IsLoading = false;
                return false;
            }

            var success = await ApplyDataAsync();

            IsLoading = false;
            return success;
        }

        // The file path is only checked in file mode. The key is ignored there.
        if (string.IsNullOrEmpty(FilePath))
        {
            IsLoading = false;
            errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_file_directory;
            telemetryName = UserInteractionTelemetryResources.InvalidProjectFileDirectory;

            return false;
        }

        if (!await ParseFileAsync())
        {
            IsLoading = false;
            return false;
        }

        var applySuccess = await ApplyDataAsync();
        IsLoading = false;

        return applySuccess;
    }

    /// <summary>
    /// Apply the project data to all discovered devices, matched by model.
    /// </summary>
    private Task<bool> ApplyDataAsync()
    {
        // The project is checked before the devices, so an empty project is reported even if there
        // are also no devices.
        if (!wizardState.AllSiteDesignerDevices.Any())
        {
            Log.Warn(Resources.ImportProjectPageViewModel_No_Devices_In_Imported_Project);
            errorMessage = Resources.ImportProjectPageViewModel_No_Devices_In_Imported_Project;
            telemetryName = UserInteractionTelemetryResources.NoDevicesInImportedProject;

            return Task.FromResult(false);
        }

        // The devices list is built in ApplyWizardDataToPageAsync. It is empty when no camera has
        // a matching ApiMode and wizardState.Devices is empty.
        if (!devices.Any())
        {
            Log.Warn(Resources.ImportProjectPageViewModel_No_TELVONEX_Device_To_Apply_The_Project_On);
            errorMessage = Resources.ImportProjectPageViewModel_No_TELVONEX_Device_To_Apply_The_Project_On;
            telemetryName = UserInteractionTelemetryResources.NoDeviceToApplyProjectOn;

            return Task.FromResult(false);
        }

        foreach (var camera in devices)
        {
            var dtoCompareModel = GetComparableModel(camera.Model);
            // Models are compared ignoring whitespace and case.
            var sitedevices = wizardState.AllSiteDesignerDevices
                .Where(cam => GetComparableModel(cam.Model).Equals(dtoCompareModel, StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (!sitedevices.Any())
            {
                // If there's no exact match, try match without first model suffices, e.g. m2089-e should still match m2089.
                dtoCompareModel = GetModelWithoutSuffix(camera.Model);
                sitedevices = wizardState.AllSiteDesignerDevices
                    .Where(cam => GetModelWithoutSuffix(cam.Model).Equals(dtoCompareModel, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            if (!sitedevices.Any())
            {
                // If cannot match by model to SiteDesignerDevice, the device cannot contain any previously
                // saved SiteDesignerDevice. There is no previous SiteDesignerDevice configured for the device to retrieve
                sitedevices = new List<SiteDesignerDevice>(wizardState.AllSiteDesignerDevices);
                // With no model match, the whole project is offered. NullDevice stays selected so
                // the user must pick the device by hand.
                sitedevices.Insert(0, SiteDesignerDevice.NullDevice);
                camera.SiteDesignerDevices = sitedevices;
                camera.SelectedSiteDesignerDevice = SiteDesignerDevice.NullDevice;
            }
            else
            {
                // NullDevice must stay at index 0. GetBestMatchingDevice relies on it when it
                // counts the candidates.
                sitedevices.Insert(0, SiteDesignerDevice.NullDevice);
                camera.SiteDesignerDevices = sitedevices;
                camera.SelectedSiteDesignerDevice = GetBestMatchingDevice(camera, sitedevices);
            }
        }

        return Task.FromResult(true);
    }

    /// <summary>
    /// This chooses the preselected project device in order: same IP address, then same name, then
    /// the only model match. Otherwise it returns NullDevice.
    /// </summary>
    private SiteDesignerDevice GetBestMatchingDevice(IDiscoveredDeviceViewModel device, List<SiteDesignerDevice> devices)
    {
        // Match on ip address, should be unique.
        var found = devices.FirstOrDefault(d => d.IpAddress == device.DisplayAddress.ToString().Split(':').FirstOrDefault());
        if (found != null)
        {
            return found;
        }

        // If name is set (may not always be) we won't find name from SiteDesigner directory if user has not decided name this way.
        found = devices.FirstOrDefault(d => (CameraDisplayName)d.Name == device.DisplayName);
        if (found != null)
        {
            return found;
        }

        // If we only found one match, use that even thought we couldn't match by ip or name.
        // This is normal when user has changed ip address on the device.
        if (devices.Count != 2)
        {
            return SiteDesignerDevice.NullDevice;
        }

        // One device is NullDevice, and one that is unnamed is normal.
        return devices.FirstOrDefault(d => !string.IsNullOrEmpty(d.DisplayName));
    }

    /// <summary>
    /// Remove whitespace characters so that model strings can be compared. For instance the string "Device Specific" should match
    /// the ProdShortName "DeviceSpecific".
    /// </summary>
    private static string GetComparableModel(string model)
    {
        if (model != null)
        {
            // Removes all whitespace, so "P 3265 - LVE" becomes "P3265-LVE".
            return Regex.Replace(model, @"\s+", "");
        }

        // A null model becomes "" so that Equals and IndexOf can be called on the result.
        return string.Empty;
    }

    /// <summary>
    /// Get only the model name without any specific first serie suffix, e.g. m2089-e will return m2089.
    /// </summary>
    private static string GetModelWithoutSuffix(string model)
    {
        var comparableString = GetComparableModel(model);
        var index = comparableString.IndexOf('-', StringComparison.Ordinal);
        // Only index > 0 cuts the string, so a model with no '-' or starting with '-' is returned
        // whole. "-E" stays "-E", not "".
        return index > 0 ? comparableString[..index] : comparableString;
    }

    /// <summary>
    /// Online request with a project key to get the project data.
    /// </summary>
    /// <returns>The .asds file structure.</returns>
    private async Task<string> DownloadProjectAsync()
    {
        try
        {
            string response;

            // Only keys starting with "B", in any case, are sent to the service. Any other key
            // gets the "new export" message and no request is made.
            if (ProjectKey.StartsWith(ProjectKeyStarterV2, StringComparison.InvariantCultureIgnoreCase))
            {
                response = await importProjectService.GetSiteDesignerProjectAsync(wizardState.LicenseStatus.ServerId, ProjectKey, CancellationToken.None);
            }
            else
            {
                errorMessage = Resources.ImportProjectPageViewModel_Version_key_not_valid_new_export;
                telemetryName = UserInteractionTelemetryResources.VersionKeyNotValid;

                return null;
            }

            // A null response means the service did not return a project for this key. That is
            // reported as an invalid access code.
            if (response != null)
            {
                return response;
            }

            errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_access_code;
            telemetryName = UserInteractionTelemetryResources.InvalidProjectAccessCode;

            return null;
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            Log.Warn("Failed to get response. {0}", exception);
            errorMessage = Resources.ImportProjectPageViewModel_Could_not_contact_internet_server;
            telemetryName = UserInteractionTelemetryResources.CheckInternetConnection;
            return null;
        }
    }

    /// <summary>
    /// Decode online response to a site designer project data structure.
    /// </summary>
    /// <param name="response">Response from online service.</param>
    /// <returns>Whether the decoding worked and the project data was stored.</returns>
    private async Task<bool> ParseResponseAsync(string response)
    {
        try
        {
            var parsedProject = await SiteDesignerProjectParser.ParseResponseAsync(response);

            if (parsedProject == null)
            {
                Log.Info("Invalid project key.");
                errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_access_code;
                telemetryName = UserInteractionTelemetryResources.InvalidProjectAccessCode;

                return false;
            }

            // All four project values are replaced together, and only after a successful parse. A
            // failed parse leaves the previous project in wizardState.
            wizardState.ProjectName = parsedProject.ProjectName;
            wizardState.AllSiteDesignerDevices = parsedProject.SiteDesignerDevices;
            wizardState.Schedules = parsedProject.Schedules;
            wizardState.Maps = parsedProject.Maps;

            return true;
        }
        catch (SerializationException exception)
        {
            Log.Warn("Failed to parse response. {0}", exception);
            errorMessage = Resources.ImportProjectPageViewModel_Downloaded_project_file_is_corrupt;
            telemetryName = UserInteractionTelemetryResources.DownloadedProjectFileCorrupt;
        }
        catch (VersionException ex)
        {
            Log.Warn("Invalid version number. {0}", ex);
            // IsSiteDesignerVersionOld is nullable. True asks for a new export, false asks for a
            // client update, and null is reported as a corrupt project.
            if (ex.IsSiteDesignerVersionOld == true)
            {
                errorMessage = Resources.ImportProjectPageViewModel_Version_not_valid_new_export;
                telemetryName = UserInteractionTelemetryResources.VersionOfProjectNotValid;
            }
            else if (ex.IsSiteDesignerVersionOld == false)
            {
                errorMessage = Resources.ImportProjectPageViewModel_Version_not_valid_update_ACS;
                telemetryName = UserInteractionTelemetryResources.VersionNotValidUpdateAcs;
            }
            else
            {
                errorMessage = Resources.ImportProjectPageViewModel_Downloaded_project_file_is_corrupt;
                telemetryName = UserInteractionTelemetryResources.DownloadedProjectFileCorrupt;
            }
        }
        catch (Exception exception) when (exception.IsNotFatal()) //Any other exception
        {
            Log.Warn("Failed to parse response. {0}", exception);
            errorMessage = Resources.ImportProjectPageViewModel_Unable_to_parse_downloaded_project_file;
            telemetryName = UserInteractionTelemetryResources.UnableToParseProjectFile;
        }

        return false;
    }

    /// <summary>
    /// Parse a file path to a site designer project data structure.
    /// </summary>
    /// <returns>Whether the parsing worked and the project data was stored.</returns>
    private async Task<bool> ParseFileAsync()
    {
        try
        {
            // The comparison is ordinal, so the extension must be lower case. ".ASDS" is rejected
            // before any read.
            if (!FilePath.EndsWith(".asds", StringComparison.Ordinal))
            {
                Log.Warn(Resources.ImportProjectPageViewModel_Unexpected_file_ending);
                errorMessage = Resources.ImportProjectPageViewModel_Unexpected_file_ending;
                telemetryName = UserInteractionTelemetryResources.UnexpectedEndOfFile;
                return false;
            }

            var file = await SiteDesignerProjectParser.ParseFileAsync(FilePath);

            if (file == null)
            {
                Log.Warn("Unexpected file stucture");
                errorMessage = Resources.ImportProjectPageViewModel_Unexpected_file_content;
                telemetryName = UserInteractionTelemetryResources.UnexpectedFileContent;

                return false;
            }

            // As with a download, the wizard state is only overwritten once the file parsed to a
            // non-null project.
            wizardState.ProjectName = file.ProjectName;
            wizardState.AllSiteDesignerDevices = file.SiteDesignerDevices;
            wizardState.Schedules = file.Schedules;
            wizardState.Maps = file.Maps;

            return true;
        }
        catch (UnauthorizedAccessException exception)
        {
            Log.Info("No permission to read project file. {0}", exception);
            errorMessage = Resources.ImportProjectPageViewModel_No_permissions_to_read_project_file;
            telemetryName = UserInteractionTelemetryResources.NoPermissionToReadProjectFile;
        }
        catch (DirectoryNotFoundException directoryNotFoundException)
        {
            Log.Info("Invalid directory to project file. {0}", directoryNotFoundException);
            errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_file_directory;
            telemetryName = UserInteractionTelemetryResources.InvalidProjectFileDirectory;
        }
        catch (NotSupportedException notSupportedException)
        {
            Log.Info("Invalid directory to project file. {0}", notSupportedException);
            errorMessage = Resources.ImportProjectPageViewModel_Invalid_project_file_directory;
            telemetryName = UserInteractionTelemetryResources.InvalidProjectFileDirectory;
        }
        catch (FileNotFoundException fileNotFoundException)
        {
            Log.Info("Invalid project file path. {0}", fileNotFoundException);
            errorMessage = Resources.ImportProjectPageViewModel_Project_file_not_found;
            telemetryName = UserInteractionTelemetryResources.InvalidProjectFilePath;
        }
        catch (SerializationException exception)
        {
            Log.Warn("Failed to parse file. {0}", exception);
            errorMessage = Resources.ImportProjectPageViewModel_Corrupt_project_file;
            telemetryName = UserInteractionTelemetryResources.UnableToParseProjectFile;
        }
        catch (VersionException ex)
        {
            Log.Warn("Invalid version number. {0}", ex);
            // Same three-way split as for a download, with file-specific messages. Null is treated
            // as a corrupt file.
            if (ex.IsSiteDesignerVersionOld == true)
            {
                errorMessage = Resources.ImportProjectPageViewModel_Version_file_not_valid_new_export;
                telemetryName = UserInteractionTelemetryResources.VersionOfFileNotValid;
            }
            else if (ex.IsSiteDesignerVersionOld == false)
            {
                errorMessage = Resources.ImportProjectPageViewModel_Version_file_not_valid_update_ACS;
                telemetryName = UserInteractionTelemetryResources.VersionNotValidUpdateAcs;
            }
            else
            {
                errorMessage = Resources.ImportProjectPageViewModel_Corrupt_project_file;
                telemetryName = UserInteractionTelemetryResources.CorruptProjectFile;
            }
        }
        catch (Exception exception) when (exception.IsNotFatal()) //Any other exception
        {
            Log.Warn("Failed to find or parse file. {0}", exception);
            errorMessage = Resources.ImportProjectPageViewModel_Unable_to_find_or_parse_project_file;
            telemetryName = UserInteractionTelemetryResources.UnableToParseProjectFile;
        }

        return false;
    }

    /// <summary>
    /// Open a file dialog to look for files.
    /// </summary>
    private void Browse()
    {
        var dlg = new OpenFileDialogSettings
        {
            InitialDirectory = string.IsNullOrEmpty(FilePath) ? initialDirectory : FilePath,
            RestoreDirectory = true,
            Filter = JsonFilter
        };

        // Both false and null, a cancelled dialog, leave the current path unchanged.
        if (viewService.ShowOpenFileDialog(this, dlg) != true)
        {
            return;
        }

        FilePath = dlg.FileName;
        // Remembered so the next browse starts in the same folder once FilePath is cleared.
        initialDirectory = Path.GetDirectoryName(FilePath);
    }

    /// <summary>
    /// Show the site designer page inside the default browser.
    /// </summary>
    private void ShowSiteDesignerPage()
    {
        processService.TryOpen(new Uri(SiteDesignerPage));
    }
}
