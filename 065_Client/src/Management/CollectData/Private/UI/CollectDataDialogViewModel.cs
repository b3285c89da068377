/*
 * Holds the state of the collect-data dialog: it seeds the file name, paths and flags from general
 * user settings, loads presets and lets FilterPresets narrow them to those that support every
 * given flag. On OK it takes the file ending, device path and mode from either the chosen preset
 * or the custom path, writes the options back to settings, checks or creates the output folder and
 * makes sure the file name ends in .zip. Validators on FileName always run, while those on
 * CustomCollectPath run only when presets are not used. Folder problems are reported in message
 * boxes through the view service and make OnOk return false.
 */
namespace Client.Management.CollectData.Private.UI
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Text;
    using CA.Core.IO;
    using Telvonex.UI;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;

    using CA.Core.FileSystem;

    using Client.Application.Settings;
    using Client.Common.Telemetering;
    using Client.Common.UI.ValidationRules;
    using Client.Properties;

    using WindowsClientApi.DeviceHandling.CollectData;

    using Path = System.IO.Path;

    using Directory = System.IO.Directory;

    class CollectDataDialogViewModel : DialogViewModelBase, ICollectDataDialogViewModel
    {
        /// <summary>
        /// Appended to FileName on OK when missing; the check is ordinal and case-sensitive, so
        /// "report.ZIP" becomes "report.ZIP.zip".
        /// </summary>
        const string Zip = ".zip";
        /// <summary>
        /// Used as ChosenFileEnding whenever the custom path is used instead of a preset.
        /// </summary>
        const string FileEndingForManualRequests = ".txt";

        readonly IViewService viewService;
        readonly IGeneralUserSettings generalUserSettings;

        public CollectDataDialogViewModel(IViewService viewService, IGeneralUserSettings generalUserSettings, ICollectDeviceDataPresets presets)
        {
            this.viewService = viewService;
            this.generalUserSettings = generalUserSettings;
            // The default name is built from the DeviceData prefix and the .zip ending, and the
            // user can edit it before confirming.
            this.FileName = PathUtilities.GetTimestampedFileName("DeviceData", Zip, false);
            this.CustomCollectPath = generalUserSettings.CollectDataDevicePath;
            this.FolderPath = generalUserSettings.CollectDataOutputPath;
            this.OpenFolder = generalUserSettings.IsOpenCollectDataReportFolderEnabled;
            this.UsePreset = generalUserSettings.UsePresetCollectDataPath;
            // Starts with no support flags; FilterPresets overwrites this value and narrows
            // Presets.
            CollectDataSupport = CollectDataSupport.None;
            this.Presets = presets.Get();
            // Null when the preset source returns an empty list; OnOk asserts that a preset is set
            // only when UsePreset is true.
            this.ChosenPreset = this.Presets.FirstOrDefault();
            // Validation
            RegisterValidators(() => FileName, ()=>true, new FileNameValidationRule { ErrorMessage = Client.Properties.Resources.ValidationRuleMessage_InvalidFileName });
            // The second argument gates the rules: the custom path must be non-empty and at most
            // 1024 characters only while UsePreset is false, because a preset otherwise supplies
            // the path.
            RegisterValidators(() => CustomCollectPath, ()=>!UsePreset, new NotEmptyOrNullStringValidationRule(Client.Properties.Resources.ValidationRuleMessage_UrlIsNotValid), new Client.Configuration.Discovery.Private.AddDevices.MaximumStringLengthValidationRule(1024, Client.Properties.Resources.ValidationRuleMessage_UrlIsTooLong));
        }
        public string WindowTitle => Client.Properties.Resources.CollectDataDialogTitle;

        public string FileName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string FolderPath
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool OpenFolder
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string CustomCollectPath
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool UsePreset
        {
            get => Get<bool>();
            set => Set(value);
        }

        public CollectDataItem? ChosenPreset { get; set; }

        public IReadOnlyList<CollectDataItem> Presets
        {
            get => Get<IReadOnlyList<CollectDataItem>>();
            set => Set(value);
        }

        /// <summary>
        /// The three Chosen properties are filled only by OnOk and stay null or default until it
        /// runs.
        /// </summary>
        public string ChosenFileEnding { get; private set; }
        public string ChosenCollectPath { get; private set; }
        public CollectDataMode ChosenCollectDataMode { get; private set; }
        public CollectDataSupport CollectDataSupport
        {
            get => Get<CollectDataSupport>();
            set => Set(value);
        }

        public void FilterPresets(CollectDataSupport collectDataSupport)
        {
            CollectDataSupport = collectDataSupport;
            // Each pass keeps only presets whose Supports contains that flag, so the result needs
            // all flags together; for example, flags A and B drop a preset that supports only A.
            // The current Presets list is filtered, so repeated calls only narrow it further and
            // never bring back presets removed earlier.
            foreach (CollectDataSupport flag in collectDataSupport.GetFlags().ToList())
            {
                Presets = Presets.Where(preset => (preset.Supports & flag) == flag).ToList();
            } 
            // Reselects the first remaining preset when the previous choice was filtered out; this
            // yields null if nothing is left.
            if (ChosenPreset == null || !Presets.Contains(ChosenPreset))
            {
                ChosenPreset = Presets.FirstOrDefault();
            }
        }

        protected override bool OnOk()
        {
            // A preset must be chosen whenever presets are in use, because the branch below
            // dereferences it.
            Asserter.Requires(!this.UsePreset || this.ChosenPreset != null, Txt.I($"{nameof(this.ChosenPreset)} should not be null if preset are to be used."));

            if (UsePreset)
            {
                ChosenFileEnding = ChosenPreset!.FileEnding;
                ChosenCollectPath = ChosenPreset.CollectPath;
                ChosenCollectDataMode = ChosenPreset.CollectDataMode;
            }
            else
            {
                // Manual requests carry no preset mode, so mode None and the .txt ending are used.
                ChosenFileEnding = FileEndingForManualRequests;
                ChosenCollectPath = CustomCollectPath;
                ChosenCollectDataMode = CollectDataMode.None;
            }

            Log.Info(string.Format(CultureInfo.InvariantCulture, "CollectDataDialog - OK Button Clicked.DevicePath={0},FileEnding={1},FolderPath={2}", ChosenCollectPath, ChosenFileEnding, FolderPath));
            // Remember options
            this.generalUserSettings.CollectDataDevicePath = this.CustomCollectPath;
            this.generalUserSettings.CollectDataOutputPath = this.FolderPath;
            this.generalUserSettings.IsOpenCollectDataReportFolderEnabled = this.OpenFolder;
            this.generalUserSettings.UsePresetCollectDataPath = this.UsePreset;
            // Settings are saved before the folder check, so they persist even when the check
            // fails and OK is rejected.
            if(!this.IsFolderAccessible())
            {
                return false;
            }

            if (!FileName.EndsWith(Zip, StringComparison.Ordinal))
            {
                FileName += Zip;
            }
            return base.OnOk();
        }

        #region Validation Magic

        bool IsFolderAccessible()
        {
            // If the path yields no root, or that root does not exist, the no-access error is
            // shown and nothing is created.
            if (!this.FolderPath.TryGetDirectoryRoot(out var directoryRootPath) || !Directory.Exists(directoryRootPath))
            {
                this.ShowErrorMessage(Resources.IOPath_NoAccess, UserInteractionTelemetryResources.NoAccessToPath);
                return false;
            }
            if (Directory.Exists(this.FolderPath))
            {
                // everything is well, folder already exists and is accessible
                return true;
            }

            // The folder is missing but its root exists, so the user is asked whether to create
            // it; answering No leads to a false result without any error message.
            var result = this.viewService.ShowMessageBoxWithTelemetry(this, Resources.IOPath_FolderDoesNotExist, this.WindowTitle, MessageBoxButton.YesNo, MessageBoxImage.Information, UserInteractionTelemetryResources.FolderDoesNotExist);

            try
            {
                if (result == MessageBoxResult.Yes)
                {
                    // CreateDirectory also creates missing intermediate folders; each failure type
                    // below maps to its own error text and telemetry name.
                    Directory.CreateDirectory(this.FolderPath);
                    return true;
                }
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Log.Warn($"Unable to create folder: {unauthorizedAccessException}");
                this.ShowErrorMessage(Resources.IOPath_NoAccess, UserInteractionTelemetryResources.NoAccessToPath);
            }
            catch (NotSupportedException notSupportedExceptionException)
            {
                Log.Warn($"Unable to create folder: {notSupportedExceptionException}");
                this.ShowErrorMessage(Resources.IOPath_InvalidPath, UserInteractionTelemetryResources.InvalidPath);
            }
            catch (System.IO.IOException ioException)
            {
                Log.Warn($"Unable to create folder: {ioException}");
                this.ShowErrorMessage(Resources.IOPath_PathIsReadOnly, UserInteractionTelemetryResources.PathIsReadOnly);
            }

            // Reached when the user declines or when creating the folder throws one of the handled
            // exceptions.
            return false;
        }

        /// <summary>
        /// Shows an error box with only an OK button, titled with the window title, and passes
        /// telemetryName to the view service.
        /// </summary>
        void ShowErrorMessage(string message, string telemetryName)
        {
            this.viewService.ShowMessageBoxWithTelemetry(this, message, this.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error, telemetryName);
        }

        #endregion
    }
}
