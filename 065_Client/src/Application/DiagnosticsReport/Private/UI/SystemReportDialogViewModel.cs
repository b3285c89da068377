/*
 * View model for the system report dialog, where the user picks a server, a zip file name and a
 * folder. It also offers options to include the database, include a screenshot and open the folder
 * afterwards. The folder and options are read from general user settings on construction and
 * written back only when OK passes the folder checks. The window title follows the selected server
 * and is refreshed at construction, on load and on each selection change while loaded.
 * CreateSystemReport reads these properties after the dialog closes with a true result.
 */
using System;
using System.IO;
using System.Windows;
using Telvonex.UI.Mvvm;
using CA.Core.FileSystem;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using System.ComponentModel;
using System.Linq.Expressions;
using CA.Core.Properties;
using Telvonex.UI.Telemetry;
using CA.Core.IO;

namespace Client.Application.DiagnosticsReport.Private.UI
{
    public class SystemReportDialogViewModel : DialogViewModelBase, ISystemReportDialogViewModel
    {
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        private readonly IGeneralUserSettings generalUserSettings;

        /// <summary>
        /// Cached name of the selected server that WindowTitle formats; only UpdateWindowTitle sets
        /// it.
        /// </summary>
        private string serverName;

        public SystemReportDialogViewModel(string fileNamePrefix, IViewService viewService, Common.UI.Controls.ServerSelection.DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider, IServerInformationService serverInformationService, IGeneralUserSettings generalUserSettings)
        {
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.generalUserSettings = generalUserSettings;

            // Only servers on which the user can manage the system are offered for selection.
            var serverSelectionControlParameters = new ServerSelectionControlParameters(false, user => user.CanManageSystem);
            this.ServerSelectionViewModel = dialogServerSelectionViewModelProvider(serverSelectionControlParameters);

            // Runs before OnLoaded so the title already has a server name when the window is first
            // bound.
            this.UpdateWindowTitle();
            // The default name gets a timestamp and a .zip extension; OnOk appends .zip again if
            // the user removed it.
            this.FileName = PathUtilities.GetTimestampedFileName(fileNamePrefix, ".zip", false);
            this.FolderPath = this.generalUserSettings.ServerReportPath;

            this.OpenFolder = this.generalUserSettings.IsOpenServerReportFolderEnabled;
            this.IncludeDB = this.generalUserSettings.IsIncludeDbInServerReportEnabled;
            this.IncludeScreenshot = this.generalUserSettings.IsIncludeScreenshotInServerReportEnabled;

            // Only FileName gets a validator, and its predicate keeps it always active; FolderPath
            // is checked later by IsFolderAccessible when OK is pressed.
            Expression<Func<object>> field = () => this.FileName;
            Func<bool> predicate = () => true;
            this.RegisterValidators(field, predicate, new FileNameValidationRule() { ErrorMessage = Resources.ValidationRuleMessage_InvalidFileName });
        }

        /// <summary>
        /// Computed from the cached serverName, so UpdateWindowTitle must raise the change
        /// notification itself.
        /// </summary>
        public string WindowTitle => Resources.SystemReportDialog_Title.FormatUI(this.serverName);

        public ServerId SelectedServerId => this.ServerSelectionViewModel.SelectedServerId;

        public string FileName
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string FolderPath
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public bool IncludeDB
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool IncludeScreenshot
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool OpenFolder
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscribed on load and removed on unload, so title updates from selection changes
            // happen only while the window is shown.
            this.ServerSelectionViewModel.ServerSelectionChanged += this.OnServerSelectionChanged;

            this.UpdateWindowTitle();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.ServerSelectionViewModel.ServerSelectionChanged -= this.OnServerSelectionChanged;
        }

        /// <summary>
        /// Returns false to keep the dialog open when the folder is unusable. Settings are saved
        /// only after the folder check passes, so a failed attempt leaves the stored preferences
        /// unchanged. The extension check is ordinal and case-sensitive: "report" becomes
        /// "report.zip", and "report.ZIP" becomes "report.ZIP.zip".
        /// </summary>
        protected override bool OnOk()
        {
            Log.Info("SystemReportDialog - OK Button Clicked");

            if (this.IsFolderAccessible())
            {
                if (!this.FileName.EndsWith(".zip", StringComparison.Ordinal))
                {
                    this.FileName += ".zip";
                }

                this.generalUserSettings.ServerReportPath = this.FolderPath;
                this.generalUserSettings.IsOpenServerReportFolderEnabled = this.OpenFolder;
                this.generalUserSettings.IsIncludeDbInServerReportEnabled = this.IncludeDB;
                this.generalUserSettings.IsIncludeScreenshotInServerReportEnabled = this.IncludeScreenshot;

                return base.OnOk();
            }

            return false;
        }

        /// <summary>
        /// Checks in three steps. The path must yield a root, that root must exist, and the folder
        /// must then exist or be created after the user answers OK. Each failure shows a message
        /// box and returns false, and answering Cancel returns false without any error message.
        /// </summary>
        private bool IsFolderAccessible()
        {
            string rootFolder;
            try
            {
                // ArgumentNullException derives from ArgumentException, so a null FolderPath is
                // reported as an invalid path as well.
                rootFolder = Directory.GetDirectoryRoot(this.FolderPath);
            }
            catch (ArgumentException ex)
            {
                Log.Warn($"Invalid folder path: {ex} ");
                _ = this.viewService.ShowMessageBoxWithTelemetry(this, Resources.IOPath_InvalidPath, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.InvalidPath);
                return false;
            }

            // A missing root, such as an unmapped drive letter, is reported as no access instead
            // of offering to create the folder.
            if (!Directory.Exists(rootFolder))
            {
                _ = this.viewService.ShowMessageBoxWithTelemetry(this, Resources.IOPath_NoAccess, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.NoAccessToPath);
                return false;
            }

            var folderAccessible = false;

            if (Directory.Exists(this.FolderPath))
            {
                folderAccessible = true;
            }
            else
            {
                try
                {
                    var result = this.viewService.ShowMessageBoxWithTelemetry(this, Resources.IOPath_FolderDoesNotExist, this.WindowTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question, UserInteractionTelemetryResources.FolderDoesNotExist);

                    if (result == MessageBoxResult.OK)
                    {
                        // CreateDirectory also creates any missing intermediate folders along the
                        // path.
                        Directory.CreateDirectory(this.FolderPath);
                        folderAccessible = true;
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    Log.Warn($"Unable to create folder: {ex} ");
                    _ = this.viewService.ShowMessageBoxWithTelemetry(this, Resources.IOPath_NoAccess, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.NoAccessToPath);
                }
                catch (NotSupportedException ex)
                {

                    Log.Warn($"Unable to create folder: {ex} ");
                    _ = this.viewService.ShowMessageBoxWithTelemetry(this, Resources.IOPath_InvalidPath, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.InvalidPath);
                }
                catch (IOException ex)
                {
                    // DirectoryNotFoundException and PathTooLongException derive from IOException,
                    // so they also reach this handler and are shown with the read-only message.
                    Log.Warn($"Unable to create folder: {ex} ");
                    _ = this.viewService.ShowMessageBoxWithTelemetry(this, Resources.IOPath_PathIsReadOnly, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.PathIsReadOnly);
                }
            }

            return folderAccessible;
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            this.UpdateWindowTitle();
        }

        private void UpdateWindowTitle()
        {
            // Looks up the currently selected server and caches its name, then notifies bindings
            // that WindowTitle has changed.
            this.serverName = this.serverInformationService.TryGetServerInformation(this.ServerSelectionViewModel.SelectedServerId).Name;
            this.OnPropertyChanged(new PropertyChangedEventArgs("WindowTitle"));
        }
    }
}
