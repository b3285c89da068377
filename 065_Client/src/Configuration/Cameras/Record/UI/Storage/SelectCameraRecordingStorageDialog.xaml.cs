namespace Client.Configuration.Cameras.Record.UI.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Extensions;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using Client.Access.Extensions;
    using Client.Common.UI.UIHelpers;
    using Client.Configuration.Cameras.Record.Data;
    using Client.Properties;

    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// The Select Camera Recording Storage dialog.
    /// </summary>
    public partial class SelectCameraRecordingStorageDialog
    {
        /// <summary>
        /// The default keep time.
        /// </summary>
        private static readonly TimeSpan DefaultKeepTime = TimeSpan.FromDays(30);

        #region Dependency properties

        /// <summary>
        /// The settings dependency property.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register(
                "Settings",
                typeof(CameraRecordingStorageDO),
                typeof(SelectCameraRecordingStorageDialog),
                new PropertyMetadata(OnSettingsChanged));

        /// <summary>
        /// The keep time dependency property.
        /// </summary>
        public static readonly DependencyProperty KeepTimeProperty =
            DependencyProperty.Register(
                "KeepTime",
                typeof(TimeSpan),
                typeof(SelectCameraRecordingStorageDialog));

        /// <summary>
        /// The property signifying whether there is a common keep time.
        /// </summary>
        public static readonly DependencyProperty HasCommonKeepTimeProperty =
            DependencyProperty.Register(
                "HasCommonKeepTime",
                typeof(bool),
                typeof(SelectCameraRecordingStorageDialog));

        /// <summary>
        /// The property signifying whether keep time is unlimited.
        /// </summary>
        public static readonly DependencyProperty IsKeepTimeUnlimitedProperty =
            DependencyProperty.Register(
                "IsKeepTimeUnlimited",
                typeof(bool),
                typeof(SelectCameraRecordingStorageDialog));

        /// <summary>
        /// The property signifying whether has failover recording or not.
        /// </summary>
        public static readonly DependencyProperty HasFailoverRecordingProperty =
            DependencyProperty.Register(
                "HasFailoverRecording",
                typeof(bool),
                typeof(SelectCameraRecordingStorageDialog));

        /// <summary>
        /// The property signifying whether is failover recording enabled or not.
        /// </summary>
        public static readonly DependencyProperty IsFailoverRecordingEnabledProperty =
            DependencyProperty.Register(
                "IsFailoverRecordingEnabled",
                typeof(bool?),
                typeof(SelectCameraRecordingStorageDialog));

        /// <summary>
        /// The disks dependency property.
        /// </summary>
        public static readonly DependencyProperty DisksProperty =
            DependencyProperty.Register(
                "Disks",
                typeof(ObservableCollection<RecordingDiskDO>),
                typeof(SelectCameraRecordingStorageDialog));

        #endregion

        /// <summary>
        /// The server id.
        /// </summary>
        private readonly ServerId serverId;

        /// <summary>
        /// The recording storage settings per camera.
        /// </summary>
        private readonly IEnumerable<CameraRecordingStorageDO> storageSettings;

        /// <summary>
        /// The recording storage settings.
        /// </summary>
        private readonly IRecordingStorageSettingsFacade recordingStorageSettingsFacade;

        /// <summary>
        /// The progress service.
        /// </summary>
        private readonly IProgressService progressService;

        /// <summary>
        /// The view service.
        /// </summary>
        private readonly IViewService viewService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectCameraRecordingStorageDialog" /> class.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="storageSettings">The storage settings.</param>
        /// <param name="viewService">The view service.</param>
        public SelectCameraRecordingStorageDialog(ServerId serverId, IEnumerable<CameraRecordingStorageDO> storageSettings, IViewService viewService)
        {
            this.serverId = serverId;
            this.storageSettings = storageSettings;
            this.viewService = viewService;

            this.recordingStorageSettingsFacade = ServiceLocator.Get<IRecordingStorageSettingsFacade>();
            this.progressService = ServiceLocator.Get<IProgressService>();

            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        public CameraRecordingStorageDO Settings
        {
            get { return (CameraRecordingStorageDO)this.GetValue(SettingsProperty); }
            set { this.SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the keep time.
        /// </summary>
        public TimeSpan KeepTime
        {
            get { return (TimeSpan)this.GetValue(KeepTimeProperty); }
            set { this.SetValue(KeepTimeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HasCommonKeepTime.
        /// </summary>
        public bool HasCommonKeepTime
        {
            get { return (bool)this.GetValue(HasCommonKeepTimeProperty); }
            set { this.SetValue(HasCommonKeepTimeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the KeepTimeUnlimited.
        /// </summary>
        public bool IsKeepTimeUnlimited
        {
            get { return (bool)this.GetValue(IsKeepTimeUnlimitedProperty); }
            set { this.SetValue(IsKeepTimeUnlimitedProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether there are devices having failover recordings.
        /// </summary>
        public bool HasFailoverRecording
        {
            get { return (bool)this.GetValue(HasFailoverRecordingProperty); }
            set { this.SetValue(HasFailoverRecordingProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether failover recording enabled.
        /// </summary>
        public bool? IsFailoverRecordingEnabled
        {
            get { return (bool?)this.GetValue(IsFailoverRecordingEnabledProperty); }
            set { this.SetValue(IsFailoverRecordingEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets the disks.
        /// </summary>
        public ObservableCollection<RecordingDiskDO> Disks
        {
            get { return (ObservableCollection<RecordingDiskDO>)this.GetValue(DisksProperty); }
            set { this.SetValue(DisksProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the keep time has changed or not.
        /// </summary>
        public bool HasKeepTimeChanged
        {
            get
            {
                var keepTime = this.KeepTime;
                var originalKeepTime = this.Settings.KeepTime;

                // A missing original keep time always counts as changed, so a first-time setting
                // goes through validation even if the operator left the 30-day default alone.
                return !originalKeepTime.HasValue || keepTime != originalKeepTime.Value;
            }
        }

        /// <summary>
        /// Called when [settings changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The event args.</param>
        private static void OnSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (SelectCameraRecordingStorageDialog)d;
            var settings = (CameraRecordingStorageDO)e.NewValue;
            // Fills the editor from the saved keep time, falling back to 30 days when the settings
            // carry none. Setting Settings again overwrites any keep time already entered.
            dialog.KeepTime = settings.KeepTime ?? DefaultKeepTime;
        }

        /// <summary>
        /// Selects the saved disk, or none if no disk is selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The routed event args.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears the selection first so a saved disk that is no longer in Disks shows no disk
            // rather than a stale or default pick.
            this.DiskComboBox.SelectedIndex = -1;
            if (this.Settings.Disk == null || this.Settings.Disk.RootDirectory == null)
            {
                return;
            }

            // Disks is read without a null check, so it must be assigned before the window loads
            // whenever the saved disk has a root directory. Matching is by exact root directory
            // string; the first match wins.
            for (var i = 0; i < this.Disks.Count; i++)
            {
                if (this.Settings.Disk.RootDirectory == this.Disks[i].RootDirectory)
                {
                    this.DiskComboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Called when the OK button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The routed event args.</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The click handler cannot await, so the task is handed to FailOnFaulted to surface
            // faults instead of dropping them.
            this.OKClickAsync().FailOnFaulted();
        }

        /// <summary>
        /// Called when the OK button is clicked. Async method.
        /// </summary>
        /// <returns>
        /// The async.
        /// </returns>
        private async Task OKClickAsync()
        {
            Log.Info("ControlEvent - OK clicked");

            // Validation runs before the keep time and failover checks so that bound values are
            // pushed to their sources first; any binding error stops the save with the dialog left
            // open.
            if (!DataBindingHelper.ValidateAndUpdate(this))
            {
                return;
            }

            if (!this.IsKeepTimeValid())
            {
                return;
            }

            // The failover check runs last because it may contact the server and ask the operator;
            // a false result leaves the dialog open without saving.
            if (!await this.CanEnableFailoverStorageAsync())
            {
                // False - Cancel
                return;
            }

            // Setting DialogResult closes the dialog; it is only reached when every check above
            // passes.
            this.DialogResult = true;
        }

        /// <summary>
        /// Determines whether [is keep time valid].
        /// </summary>
        /// <returns>The value whether the keep time is valid or not.</returns>
        private bool IsKeepTimeValid()
        {
            var isValid = true;
            // Keep time is validated again only when it differs from the saved value and is not
            // unlimited; an unchanged or unlimited keep time passes as is.
            if (this.HasKeepTimeChanged && !this.IsKeepTimeUnlimited)
            {
                isValid = DataBindingHelper.ValidateAndUpdate(this);
            }

            return isValid;
        }

        /// <summary>
        /// Check to see if each camera with failover recording enabled can be enabled to use local failover storage or not.
        /// </summary>
        /// <returns>The value, indicating whether the failover storage can be enabled or not.</returns>
        private async Task<bool> CanEnableFailoverStorageAsync()
        {
            // Only an explicit false skips the check; null, meaning mixed or unknown across
            // cameras, is treated like enabled and verified.
            if (this.IsFailoverRecordingEnabled == false)
            {
                // Failover is disabled, no need to verify
                return true;
            }

            // A null result is taken to mean the operator cancelled the progress dialog, or that
            // the query failed and was reported through the registered error message.
            var failoverResults = await this.progressService.ShowProgressAsync(
                this,
                (model, ct) =>
                {
                    model.Title = Resources.RecordingStorageSettings_Title;
                    model.Message = Resources.SelectCameraRecordingStorageDialog_FailoverProgress;
                    model.AddErrorMessage<Exception>(Resources.SelectCameraRecordingStorageDialog_FailoverCheckFailed);

                    // Ids are built from the server id and each camera id. The query runs inside
                    // the progress callback so it can observe the cancellation token.
                    var failoverDeviceIds = this.GetFailoverDevices().Select(id => new IdDto((Guid)this.serverId, id));
                    return this.recordingStorageSettingsFacade.GetFailoverStorageResultsAsync(failoverDeviceIds, ct);
                });

            if (failoverResults == null)
            {
                // Cancel
                return false;
            }

            if (!failoverResults.HasFailedDevices)
            {
                // All cameras configured with failover are eligble to store recordings locally.
                return true;
            }

            // Only the first failed device decides the outcome; its status picks the warning. Yes
            // keeps the save going, No aborts it, and an unrecognised status aborts without
            // asking.
            var result = failoverResults.FailedDevices.First();
            string message;
            switch (result.Status)
            {
                case LocalStorageStatus.Ok:
                    return true;
                case LocalStorageStatus.MissingStorage:
                    // Unescape turns escape sequences stored in the resource text, such as \n,
                    // into real characters before display.
                    message = Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_LocalStorageFull);
                    return this.viewService.ShowMessageBox(this, message, Resources.SelectCameraRecordingStorageDialog_LocalStorageFull_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
                case LocalStorageStatus.Locked:
                    message = Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_LocalStorageLocked);
                    return this.viewService.ShowMessageBox(this, message, Resources.SelectCameraRecordingStorageDialog_LocalStorageLocked_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
                case LocalStorageStatus.Disconnected:
                    message = Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_LocalStorageDisconnected);
                    var title = Resources.SelectCameraRecordingStorageDialog_LocalStorageDisconnected_Title;
                    return this.viewService.ShowMessageBox(this, message, title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
                case LocalStorageStatus.MissingLocalStorage:
                    message = Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_MissingLocalStorage);
                    return this.viewService.ShowMessageBox(this, message, Resources.SelectCameraRecordingStorageDialog_MissingLocalStorage_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
                case LocalStorageStatus.NoContact:
                    return this.viewService.ShowMessageBox(this, Regex.Unescape(Resources.SelectCameraRecordingStorageDialog_NoContact), Resources.SelectCameraRecordingStorageDialog_NoContact_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Get a list with one device that enabled failover recording.
        /// </summary>
        /// <returns>Collection of camera with at least one device with failover recording enabled.</returns>
        private IEnumerable<int> GetFailoverDevices()
        {
            // Materialized with ToArray so the camera list is read once, at the moment the check
            // runs. Camera.Id.Value throws if a failover camera has no id.
            return this.storageSettings.Where(setting => setting.HasFailoverRecording).Select(setting => setting.Camera.Id.Value).ToArray();
        }
    }
}
