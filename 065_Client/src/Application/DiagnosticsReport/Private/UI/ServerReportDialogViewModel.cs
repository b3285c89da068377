using System;
using System.IO;
using System.Security;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using CA.Core.IO;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using CA.Core.Properties;

namespace Client.Application.DiagnosticsReport.Private.UI
{
    using Settings = Client.Properties.Settings;
    /// <summary>
    /// Concrete class for <see cref="IServerReportDialogViewModel"/>.
    /// </summary>
    public class ServerReportDialogViewModel : DialogViewModelBase, IServerReportDialogViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerReportDialogViewModel"/> class.
        /// Throws Argument Exception if any of the parameter is invalid.
        /// </summary>
        /// <param name="serverId">Server Id.</param>
        /// <param name="fileNamePrefix">Default Server Report File Name.</param>
        /// <param name="viewService">View Service.</param>
        /// <param name="serverInformationService">Server Information Service.</param>
        public ServerReportDialogViewModel(ServerId serverId, string fileNamePrefix, IViewService viewService, IServerInformationService serverInformationService)
        {
            this.viewService = viewService;
            // Only the server name is kept, for the window title.
            this.serverName = serverInformationService.TryGetServerInformation(serverId).Name;
            // The prefix gets a timestamp and .zip, as in ServerReport_20140613_152013.zip, so
            // repeated exports get distinct names.
            this.FileName = PathUtilities.GetTimestampedFileName(fileNamePrefix, ".zip", false); // Example : ServerReport --> ServerReport_20140613_152013.zip
            // Folder and checkbox values start from the last accepted choices, which OnOk stores
            // back into settings.
            this.FolderPath = Settings.Default.ServerReportPath;
            this.OpenFolder = Settings.Default.IsOpenServerReportFolderEnabled;
            this.IncludeDB = Settings.Default.IsIncludeDBInServerReportEnabled;
            // The condition always returns true, so the file name rule is checked in every state.
            this.RegisterValidators(() => this.FileName, FileNameValidatorCondition, new FileNameValidationRule { ErrorMessage = Resources.ValidationRuleMessage_InvalidFileName });
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the window title string
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return Resources.ServerReportDialog_Title.FormatUI(this.serverName);
            }
        }

        /// <summary>
        /// Gets or sets the user entered file name value. (Backing field).
        /// </summary>
        public string FileName
        {
            get
            {
                return this.Get<string>("FileName");
            }

            set
            {
                this.Set(value, "FileName");
            }
        }

        /// <summary>
        /// Gets or sets the user entered folder path value. (Backing field).
        /// </summary>
        public string FolderPath
        {
            get
            {
                return this.Get<string>("FolderPath");
            }

            set
            {
                this.Set(value, "FolderPath");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to include database in Server Report. (Backing field).
        /// </summary>
        public bool IncludeDB
        {
            get
            {
                return Get<bool>("IncludeDB");
            }

            set
            {
                Set(value, "IncludeDB");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the open folder when export completes is enabled. (Backing field).
        /// </summary>
        public bool OpenFolder
        {
            get
            {
                return this.Get<bool>("OpenFolder");
            }

            set
            {
                this.Set(value, "OpenFolder");
            }
        }

        #endregion

        #region Method Overrides Implementation

        /// <summary>
        /// Ok button action for the dialog. This function will be called when user click ok button.
        /// </summary>
        /// <returns>
        /// The value indicating whether the Ok button click action was succesfull or not.
        /// </returns>
        protected override bool OnOk()
        {
            Log.Info("ServerReportDialog - OK Button Clicked");
            // Nothing is saved and the dialog stays open unless the folder exists or was just
            // created.
            if (this.IsFolderAccessible())
            {
                // A missing .zip is appended, so "report" becomes "report.zip"; the check is
                // case-sensitive, so "report.ZIP" becomes "report.ZIP.zip".
                if (!this.FileName.EndsWith(".zip", StringComparison.Ordinal))
                {
                    this.FileName += ".zip";
                }

                // Settings are written only after a successful folder check, so a rejected path is
                // never remembered.
                Settings.Default.ServerReportPath = this.FolderPath;
                Settings.Default.IsOpenServerReportFolderEnabled = this.OpenFolder;
                Settings.Default.IsIncludeDBInServerReportEnabled = this.IncludeDB;
                return base.OnOk();
            }

            return false;
        }

        private static bool FileNameValidatorCondition()
        {
            return true;
        }
        #endregion

        #region Private Methods
        private bool IsFolderAccessible()
        {
            // Checks the drive or share root first, so an unreachable root gives a no-access
            // message instead of an offer to create the folder.
            string pathRoot;
            try
            {
                pathRoot = Directory.GetDirectoryRoot(this.FolderPath);
            }
            catch (ArgumentException ex)
            {
                Log.Warn("Invalid folder path: {0} ", ex);
                this.viewService.ShowMessageBox(this, Resources.IOPath_InvalidPath, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (!Directory.Exists(pathRoot))
            {
                this.viewService.ShowMessageBox(this, Resources.IOPath_NoAccess, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            bool folderAccessible = false;
            if (Directory.Exists(this.FolderPath))
            {
                folderAccessible = true;
            }
            else
            {
                try
                {
                    // The folder is created only with the user's consent; Cancel leaves the result
                    // false and the dialog open.
                    var result = this.viewService.ShowMessageBox(this, Resources.IOPath_FolderDoesNotExist, this.WindowTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    if (result == MessageBoxResult.OK)
                    {
                        Directory.CreateDirectory(this.FolderPath);
                        folderAccessible = true;
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    Log.Warn("Unable to create folder: {0} ", ex);
                    this.viewService.ShowMessageBox(this, Resources.IOPath_NoAccess, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (NotSupportedException ex)
                {
                    Log.Warn("Unable to create folder: {0} ", ex);
                    this.viewService.ShowMessageBox(this, Resources.IOPath_InvalidPath, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                catch (IOException ex)
                {
                    Log.Warn("Unable to create folder: {0} ", ex);
                    this.viewService.ShowMessageBox(this, Resources.IOPath_PathIsReadOnly, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            return folderAccessible;
        }
        #endregion


        #region Private Fields

        private readonly string serverName;
        private readonly IViewService viewService;
        #endregion
    }
}
