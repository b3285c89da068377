/*
 * Loads the recording settings of every camera on the selected server, shows the cameras the user
 * may access in a sortable, searchable list, and edits their continuous, motion detection and
 * manual recording rules. Changing SelectedServerId or loading the control calls RefreshAsync,
 * which fetches the settings and builds a filtered, sorted view through InitView and SetSorter.
 * Each edit command clones the focused row's rule as a template and fetches stream profiles for
 * the selected cameras. It then shows a dialog, applies the result to every selected camera's own
 * rule, sends the rules to the server, refills RecordingSettings in place and restores the
 * selection by camera id.
 */
namespace Client.Configuration.Rules.Private
{
    #region Using Directives
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.DependencyInjection;

    using Client.Common.Cameras.Data;
    using Client.Common.UI.Controls;
    using Client.Common.UI.UIHelpers;
    using Client.Configuration.Application.Settings.DialogConfiguration;
    using Client.Configuration.Cameras.Record.Data;
    using Client.Configuration.Cameras.Record.UI.Configuration;
    using Client.Configuration.Rules.RuleHandling;
    using Client.Configuration.Rules.RuleHandling.Data;
    using Client.Configuration.Rules.RuleHandling.Data.Triggers;
    using Client.LiveView.WorkspaceLiveView;

    #endregion

    /// <summary>
    /// Interaction logic for BasicSettingsControl.xaml
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "No need to dispose CancellationTokenSource")]
    public partial class BasicSettingsControl
    {
        /// <summary>
        /// View over RecordingSettings that carries the access and search filter and the sort
        /// order. Each refresh sets it to null and then replaces it, so handlers that use it must
        /// allow null.
        /// </summary>
        public static readonly DependencyProperty ListCollectionViewProperty =
            DependencyProperty.Register(
                "ListCollectionView",
                typeof(CollectionView),
                typeof(BasicSettingsControl));

        /// <summary>
        /// Camera records for the selected server. It is null while a refresh runs or after a
        /// failed fetch. After an edit it is refilled in place rather than replaced.
        /// </summary>
        public static readonly DependencyProperty RecordingSettingsProperty =
            DependencyProperty.Register(
                "RecordingSettings",
                typeof(ObservableCollection<CameraRecordDO>),
                typeof(BasicSettingsControl));

        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(BasicSettingsControl));

        /// <summary>
        /// Changing this on a loaded control starts a reload through ServerIdChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedServerIdProperty = DependencyProperty.Register(
            "SelectedServerId",
            typeof(ServerId),
            typeof(BasicSettingsControl),
            new PropertyMetadata(ServerIdChanged));

        /// <summary>
        /// Last refresh started. It starts as a completed task so OnLoaded can read IsCompleted
        /// before any refresh has run.
        /// </summary>
        public static readonly DependencyProperty RefreshTaskProperty = DependencyProperty.Register(
            "RefreshTask",
            typeof(Task),
            typeof(BasicSettingsControl),
            new PropertyMetadata(null));

        private readonly IConfigureLiveViewService configureLiveViewService;
        private readonly IRuleService ruleService;

        private GridViewSorter sorter;
        /// <summary>
        /// Source of the refresh now running. RefreshAsync cancels it and RefreshInternalAsync
        /// replaces it. An older refresh that sees its own source cancelled drops its result.
        /// </summary>
        private CancellationTokenSource refreshAsyncCts = new CancellationTokenSource();

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicSettingsControl"/> class.
        /// </summary>
        public BasicSettingsControl()
        {
            // The lambda builds the default column set: six named columns with their widths,
            // passed to the factory under the "BasicSettingsControl" key.
            this.Settings = DialogSettingsFactory.Acquire<BasicSettingsControl>(
                "BasicSettingsControl",
                () =>
                {
                    var dialogSettings = new DialogSettings();
                    dialogSettings.Register("Camera", DefaultColumnWidths.CameraName, true);
                    dialogSettings.Register("Continuous", 100, true);
                    dialogSettings.Register("MotionDetection", 130, true);
                    dialogSettings.Register("Manufacturer", DefaultColumnWidths.DeviceManufacturer, true);
                    dialogSettings.Register("Model", DefaultColumnWidths.DeviceModel, true);
                    dialogSettings.Register("Info", 40, true);
                    return dialogSettings;
                });

            this.ruleService = ServiceResolver.Resolve<IRuleService>();
            this.configureLiveViewService = Telvonex.ClientCommunication.Prism.ServiceLocator
                .Get<IConfigureLiveViewService>();
            // Must be set before Loaded can fire, because OnLoaded reads RefreshTask.IsCompleted.
            this.RefreshTask = Task.CompletedTask;

            this.InitializeComponent();
        }

        #endregion Construction

        #region Properties

        public CollectionView ListCollectionView
        {
            get
            {
                return (CollectionView)GetValue(ListCollectionViewProperty);
            }

            set
            {
                SetValue(ListCollectionViewProperty, value);
            }
        }

        public ObservableCollection<CameraRecordDO> RecordingSettings
        {
            get
            {
                return (ObservableCollection<CameraRecordDO>)GetValue(RecordingSettingsProperty);
            }

            set
            {
                SetValue(RecordingSettingsProperty, value);
            }
        }

        public IDialogSettings Settings
        {
            get
            {
                return (IDialogSettings)GetValue(SettingsProperty);
            }

            set
            {
                SetValue(SettingsProperty, value);
            }
        }

        public ServerId SelectedServerId
        {
            get
            {
                return (ServerId)GetValue(SelectedServerIdProperty);
            }

            set
            {
                SetValue(SelectedServerIdProperty, value);
            }
        }

        public Task RefreshTask
        {
            get
            {
                return (Task)GetValue(RefreshTaskProperty);
            }

            set
            {
                SetValue(RefreshTaskProperty, value);
            }
        }

        #endregion Properties

        #region Methods

        #region Client Control

        /// <summary>
        /// Callers pass a non-null collection, because SetSorter calls RecordingSettings.All. The
        /// null branch still gives an empty view instead of a null one.
        /// </summary>
        private void InitView(ObservableCollection<CameraRecordDO> settings)
        {
            this.RecordingSettings = settings;
            this.ListCollectionView = settings == null
                ? new ListCollectionView(new List<CameraRecordDO>())
                : new ListCollectionView(this.RecordingSettings);

            // Base filter: it hides null items and cameras whose user privileges deny access.
            // SearchControl_TextChanged later replaces it with a filter that adds the text match.
            this.ListCollectionView.Filter = o =>
            {
                CameraRecordDO cameraRecordDO = o as CameraRecordDO;
                if (IncludeCamera(cameraRecordDO))
                {
                    return true;
                }

                return false;
            };

            // The sorter must be rebuilt here because it holds a reference to the view that was
            // just replaced.
            this.SetSorter();
        }

        [SuppressMessage(
            "Telvonex.Analyzers",
            "AX1005",
            Justification = "Legacy code")]
        [SuppressMessage(
            "Telvonex.StyleCop.CodeRules",
            "AX1010:AsyncMethodsShouldReturnAwaitable",
            Justification = "Legacy code")]
        private static async void ServerIdChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // WPF property-changed callback. It is static, so the instance comes from the sender.
            var control = (BasicSettingsControl)sender;

            // The change comes before the control is loaded. Clearing RecordingSettings makes
            // OnLoaded's null check pass, so the fetch for the new server runs once the control is
            // loaded.
            if (!control.IsLoaded)
            {
                control.RecordingSettings = null;
                return;
            }

            await control.RefreshAsync();
        }

        private async Task RefreshAsync()
        {
            Log.Debug("RefreshAsync()");

            try
            {
                // Cancel the source of any refresh still running before starting a new one. For
                // example, if server A is chosen and then server B, A's fetch may return after B's
                // starts, but A's source is now cancelled, so its result is dropped.
                this.refreshAsyncCts.Cancel();
                this.RefreshTask = this.RefreshInternalAsync();
                // Awaiting here lets exceptions from the fetch or InitView reach the catch below.
                await this.RefreshTask;
            }
            catch (Exception e)
                when (e.IsNotFatal())
            {
                // Non-fatal errors are logged as warnings only. If they come after the control was
                // disabled, it stays disabled with an empty view until the next refresh.
                Log.Warn(e.Message);
            }
        }

        private async Task RefreshInternalAsync()
        {
            // The new source is stored in the field so the next RefreshAsync can cancel it. It is
            // also held locally so this run checks its own source even after the field is
            // replaced.
            var localCts = this.refreshAsyncCts = new CancellationTokenSource();

            // Disable the control and empty it while the fetch runs, so no command acts on data
            // from the previous server.
            this.IsEnabled = false;
            this.RecordingSettings = null;
            this.ListCollectionView = null;

            // The token is not passed on. Cancellation is only checked after the call returns.
            var recordSettings = await this.ruleService.TryGetAllCameraRecordSettingsAsync(
                                     System.Windows.Window.GetWindow(this),
                                     this.SelectedServerId,
                                     CancellationToken.None);

            // A superseded refresh returns here without touching the view. A null result, meaning
            // the fetch failed, leaves the control disabled and empty.
            if (localCts.IsCancellationRequested
                || recordSettings == null)
            {
                return;
            }

            this.InitView(recordSettings);
            // The new view only has the base filter, so clearing the search box makes what it
            // shows match what the view does.
            this.searchControl.Text = string.Empty;
            this.IsEnabled = true;

            // Makes commands re-run their CanExecute handlers now that the items and the selection
            // have changed.
            CommandManager.InvalidateRequerySuggested();
        }

        [SuppressMessage(
            "Telvonex.Analyzers",
            "AX1005",
            Justification = "Legacy code")]
        [SuppressMessage(
            "Telvonex.StyleCop.CodeRules",
            "AX1010:AsyncMethodsShouldReturnAwaitable",
            Justification = "Legacy code")]
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Fetch only if nothing is loaded, a server has been chosen and no refresh is running.
            // This covers a server set before the control loaded without starting a second fetch
            // next to one already in progress.
            if (this.RecordingSettings == null
                && this.SelectedServerId != ServerId.Empty
                && this.RefreshTask.IsCompleted)
            {
                await this.RefreshAsync();
            }
        }

        #endregion Client Control

        #region Data Grid - Sorting

        /// <summary>
        /// A record is shown only if it exists and its camera grants the user access.
        /// </summary>
        private static bool IncludeCamera(CameraRecordDO settings)
        {
            return settings != null && settings.Camera.UserPrivileges.HasAccess;
        }

        /// <summary>
        /// Builds a new sorter on the current view and maps each sortable column to the property
        /// path it sorts by. Camera name is the secondary key, so rows that tie on another column
        /// stay ordered by name. The list starts sorted by camera.
        /// </summary>
        private void SetSorter()
        {
            this.sorter = new GridViewSorter();
            this.sorter.CollectionView = this.ListCollectionView;
            this.sorter.RegisterSortCombination(this.CameraColumn, "Camera.SortableName");
            this.sorter.RegisterSortCombination(
                this.ManufacturerColumn,
                "Camera.Device.Manufacturer");
            this.sorter.RegisterSortCombination(this.ModelColumn, "Camera.Device.Model");
            this.sorter.RegisterSortCombination(
                this.ContinuousColumn,
                "ContinuousRecordSetting.IsEnabled");
            this.sorter.RegisterSortCombination(
                this.MotionDetectionColumn,
                "MotionDetectionRecordSetting.IsEnabled");
            this.sorter.SetSecondaryItem(this.CameraColumn);
            this.sorter.PerformSort(this, this.CameraColumn);

            // The first row of the sorted, filtered view is preselected only if every record is
            // configurable. If any record is not, nothing is selected.
            if (this.RecordingSettings.All(c => c.IsConfigurable))
            {
                this.ListViewRecordingSettings.SelectedIndex = 0;
            }
            else
            {
                this.ListViewRecordingSettings.SelectedIndex = -1;
            }
        }
        #endregion Data Grid - Sorting

        #region Commands

        /// <summary>
        /// Routed-command handler. It starts the async edit without awaiting it and attaches
        /// FailOnFaulted to the returned task.
        /// </summary>
        private void ExecuteEditContinuous(object sender, ExecutedRoutedEventArgs e)
        {
            this.ExecuteEditContinuousAsync().FailOnFaulted();
        }

        private async Task ExecuteEditContinuousAsync()
        {
            Log.Info("ControlEvent - Edit Continuous");

            // The selection must not be empty. SelectedItem, the row the dialog uses as its
            // template, is one of the selected rows.
            Asserter.Requires(this.ListViewRecordingSettings.SelectedItems.Count > 0);
            var cameraRecordDO = (CameraRecordDO)this.ListViewRecordingSettings.SelectedItem;
            // Cloning means the dialog edits a copy. If the dialog is cancelled, the live rule
            // stays unchanged.
            var ruleToEdit = (RuleDO)cameraRecordDO.ContinuousRecordSetting.Clone();
            // The ids are taken before the update, because UpdateRulesAtServerAsync refills the
            // collection and the selection has to be restored by camera id afterwards.
            var previousSelectedIds = this.GetSelectedCameraIds();

            var cameraStreamConfigurations = await this.GetCameraStreamConfigurationsAsync(previousSelectedIds);
            // Decided from the profiles of all selected cameras, not just the template row. The
            // same flag goes to the dialog and to every UpdateFromTemplate call.
            bool isMultiConfigurationAllowed = IsMultiConfigurationAllowed(cameraStreamConfigurations);
            var dlg = this.CreateContinuousSettingDialog(
                cameraStreamConfigurations,
                ruleToEdit,
                isMultiConfigurationAllowed);

            // A null dialog means the profile fetch returned null. It is treated like a cancelled
            // dialog.
            if (dlg == null || dlg.ShowDialog() != true)
            {
                return;
            }

            IList<RuleDO> rulesToUpdate = new List<RuleDO>();
            // The dialog's setting is used as a template for each selected camera's own rule, so
            // every camera keeps its own rule object while taking on the edited values.
            foreach (CameraRecordDO crDO in this.ListViewRecordingSettings.SelectedItems)
            {
                var rule = crDO.ContinuousRecordSetting;
                rule.UpdateFromTemplate(crDO.Camera, dlg.Setting, isMultiConfigurationAllowed);
                rulesToUpdate.Add(rule);
            }

            await this.UpdateRulesAtServerAsync(rulesToUpdate);
            this.SelectItems(previousSelectedIds);
        }

        private void ExecuteEditMotionDetection(object sender, ExecutedRoutedEventArgs e)
        {
            this.ExecuteEditMotionDetectionAsync().FailOnFaulted();
        }

        private async Task ExecuteEditMotionDetectionAsync()
        {
            Log.Info("ControlEvent - Edit Motion");

            Asserter.Requires(this.ListViewRecordingSettings.SelectedItems.Count > 0);
            var cameraRecordDO = (CameraRecordDO)this.ListViewRecordingSettings.SelectedItem;
            // Same flow as the continuous edit, but it works on the motion detection rule and also
            // applies hysteresis and alarm settings.
            var ruleToEdit = (RuleDO)cameraRecordDO.MotionDetectionRecordSetting.Clone();
            var previousSelectedIds = this.GetSelectedCameraIds();

            var cameraStreamConfigurations = await this.GetCameraStreamConfigurationsAsync(previousSelectedIds);
            bool isMultiConfigurationAllowed = IsMultiConfigurationAllowed(cameraStreamConfigurations);
            var dlg = this.CreateMotionSettingDialog(
                cameraStreamConfigurations,
                ruleToEdit,
                isMultiConfigurationAllowed);

            if (dlg == null || dlg.ShowDialog() != true)
            {
                return;
            }

            IList<RuleDO> rulesToUpdate = new List<RuleDO>();
            foreach (CameraRecordDO cameraRecordDo in this.ListViewRecordingSettings.SelectedItems)
            {
                var rule = cameraRecordDo.MotionDetectionRecordSetting;
                rule.UpdateFromTemplate(cameraRecordDo.Camera, dlg.Setting, isMultiConfigurationAllowed);

                // Only the first trigger is checked. Hysteresis is set only when that trigger is a
                // motion detection trigger.
                var trigger = rule.Triggers[0] as MotionDetectionTriggerDO;
                if (trigger != null)
                {
                    trigger.Hysteresis = dlg.Hysteresis;
                }

                // Alarm handling is applied to each camera's rule separately and takes that
                // camera's name.
                rule.HandleAlarm(dlg.IsAlarmEnabled, cameraRecordDo.Camera.Name);

                rulesToUpdate.Add(rule);
            }

            await this.UpdateRulesAtServerAsync(rulesToUpdate);
            this.SelectItems(previousSelectedIds);
        }

        private void ExecuteEditManual(object sender, ExecutedRoutedEventArgs e)
        {
            this.ExecuteEditManualAsync().FailOnFaulted();
        }

        private async Task ExecuteEditManualAsync()
        {
            Log.Info("ControlEvent - Edit Manual");

            Asserter.Requires(this.ListViewRecordingSettings.SelectedItems.Count > 0);
            var cameraRecordDO = (CameraRecordDO)this.ListViewRecordingSettings.SelectedItem;
            // Same flow as the continuous edit, applied to the manual recording rule. No extra
            // trigger or alarm settings are made.
            var ruleToEdit = (RuleDO)cameraRecordDO.ManualRecordSetting.Clone();
            var previousSelectedIds = this.GetSelectedCameraIds();

            var cameraStreamConfigurations = await this.GetCameraStreamConfigurationsAsync(previousSelectedIds);
            bool isMultiConfigurationAllowed = IsMultiConfigurationAllowed(cameraStreamConfigurations);
            var dlg = this.CreateManualDialog(cameraStreamConfigurations, ruleToEdit, isMultiConfigurationAllowed);

            if (dlg == null || dlg.ShowDialog() != true)
            {
                return;
            }

            IList<RuleDO> rulesToUpdate = new List<RuleDO>();
            foreach (CameraRecordDO crd in this.ListViewRecordingSettings.SelectedItems)
            {
                var rule = crd.ManualRecordSetting;
                rule.UpdateFromTemplate(crd.Camera, dlg.Setting, isMultiConfigurationAllowed);
                rulesToUpdate.Add(rule);
            }

            await this.UpdateRulesAtServerAsync(rulesToUpdate);
            this.SelectItems(previousSelectedIds);
        }

        /// <summary>
        /// Groups the profiles by camera and returns true only if every camera has as many profiles
        /// as the first group. For example, cameras 1 and 2 with 3 profiles each give true; 3 and 2
        /// give false. A null input gives false. There must be at least one profile, because
        /// First() throws on an empty sequence.
        /// </summary>
        private static bool IsMultiConfigurationAllowed(IEnumerable<StreamConfigurationDO> profiles)
        {
            if (profiles == null)
            {
                return false;
            }

            var cameraGroupedProfiles = profiles
                .ToLookup(profile => profile.CameraId, profile => profile);
            int profileCount = cameraGroupedProfiles
                .First()
                .Count();
            return cameraGroupedProfiles.All(cameraProfiles => cameraProfiles.Count() == profileCount);
        }

        private MotionDetectionSettingsDialog CreateMotionSettingDialog(
            ObservableCollection<StreamConfigurationDO> cameraStreamConfigurations,
            RuleDO ruleToEdit,
            bool isMultiConfigurationAllowed)
        {
            // Null configurations give a null dialog, and the caller treats that as cancel. The
            // same holds for the other two dialog factories.
            if (cameraStreamConfigurations == null)
            {
                return null;
            }

            var dlg = new MotionDetectionSettingsDialog
            {
                Owner = System.Windows.Window.GetWindow(this),
                SelectedServerId = this.SelectedServerId,
                Title = Properties.Resources.SelectMotionSettingDialog_Edit_Title,
                InfoText = GetInfoTextAffectedCameras(this.ListViewRecordingSettings.SelectedItems),
                Profiles = Convert.ToUniqueList(cameraStreamConfigurations),
                Setting = ruleToEdit,
            };

            // The dialog receives the camera models of all selected rows and whether
            // multi-configuration is allowed.
            dlg.SetCameraProperties(this.GetSelectedCameraProperties(), isMultiConfigurationAllowed);

            return dlg;
        }

        private ManualRecordingSettingsDialog CreateManualDialog(
            ObservableCollection<StreamConfigurationDO> cameraStreamConfigurations,
            RuleDO ruleToEdit,
            bool isMultiConfigurationAllowed)
        {
            if (cameraStreamConfigurations == null)
            {
                return null;
            }

            // Unlike the other two dialogs, this one is not given SelectedServerId.
            var dlg = new ManualRecordingSettingsDialog
            {
                Owner = System.Windows.Window.GetWindow(this),
                Title = Properties.Resources.SelectSettingDialog_Edit_Title,
                InfoText = GetInfoTextAffectedCameras(this.ListViewRecordingSettings.SelectedItems),
                Profiles = Convert.ToUniqueList(cameraStreamConfigurations),
                Setting = ruleToEdit
            };

            dlg.SetCameraProperties(this.GetSelectedCameraProperties(), isMultiConfigurationAllowed);

            return dlg;
        }

        private ContinuousRecordingSettingsDialog CreateContinuousSettingDialog(
            ObservableCollection<StreamConfigurationDO> cameraStreamConfigurations,
            RuleDO ruleToEdit,
            bool isMultiConfigurationAllowed)
        {
            if (cameraStreamConfigurations == null)
            {
                return null;
            }

            var dlg = new ContinuousRecordingSettingsDialog
            {
                Owner = System.Windows.Window.GetWindow(this),
                SelectedServerId = this.SelectedServerId,
                Title = Properties.Resources.SelectContinuousSettingDialog_Edit_Title,
                InfoText = GetInfoTextAffectedCameras(this.ListViewRecordingSettings.SelectedItems),
                Profiles = Convert.ToUniqueList(cameraStreamConfigurations),
                Setting = ruleToEdit,
            };

            dlg.SetCameraProperties(this.GetSelectedCameraProperties(), isMultiConfigurationAllowed);

            return dlg;
        }

        /// <summary>
        /// Enables the continuous and manual edits whenever at least one row is selected. Setting
        /// Handled stops the query from routing further.
        /// </summary>
        private void CanExecuteAtLeastOne(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ListViewRecordingSettings.SelectedItems.Count > 0;
            e.Handled = true;
        }

        /// <summary>
        /// Motion detection editing needs at least one selected row, and every selected camera must
        /// support motion detection. A single camera without it disables the command.
        /// </summary>
        private void CanExecuteEditMotionDetection(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ListViewRecordingSettings.SelectedItems.Count > 0)
            {
                e.CanExecute = true;

                foreach (CameraRecordDO cameraRecordDO in this.ListViewRecordingSettings.SelectedItems)
                {
                    if (!cameraRecordDO.Camera.Capabilities.HasMotionDetection)
                    {
                        e.CanExecute = false;
                        break;
                    }
                }
            }
            else
            {
                e.CanExecute = false;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Requests media profiles for the given camera ids on the selected server. Callers must
        /// allow a null result.
        /// </summary>
        private Task<ObservableCollection<StreamConfigurationDO>> GetCameraStreamConfigurationsAsync(
            IList<int> selected)
        {
            return this.configureLiveViewService.GetMediaProfilesAsync(
                System.Windows.Window.GetWindow(this),
                this.SelectedServerId,
                selected);
        }

        /// <summary>
        /// Sends the changed rules to the server. If the update returns nothing, the full settings
        /// are fetched again instead. If both return null, the list is left as it was.
        /// </summary>
        private async Task UpdateRulesAtServerAsync(IList<RuleDO> rulesToUpdate)
        {
            var cameraRecordings = await this.ruleService.UpdateCameraRecordingSettingsRulesAsync(
                rulesToUpdate,
                System.Windows.Window.GetWindow(this),
                this.SelectedServerId);

            if (cameraRecordings == null)
            {
                cameraRecordings = await this.ruleService.TryGetAllCameraRecordSettingsAsync(
                    System.Windows.Window.GetWindow(this),
                    this.SelectedServerId,
                    CancellationToken.None);
            }

            if (cameraRecordings != null)
            {
                // The collection is refilled in place rather than replaced, so the existing view,
                // with its filter and sort, shows the server's records without being rebuilt.
                this.RecordingSettings.Clear();
                foreach (CameraRecordDO item in cameraRecordings)
                {
                    this.RecordingSettings.Add(item);
                }
            }
        }

        #endregion Commands

        #region Control

        /// <summary>
        /// A double-click opens the continuous recording edit. The null event args are ignored by
        /// that handler.
        /// </summary>
        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Log.Info("ControlEvent - double click");
            this.ExecuteEditContinuous(sender, null);
        }

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // Sorts by the clicked column header.
            this.sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // While a refresh runs the view is null, so typing is ignored. RefreshInternalAsync
            // clears the text once the new view is ready.
            if (this.ListCollectionView == null)
            {
                return;
            }

            // The access check stays in place, and a free-text match against camera name,
            // manufacturer or model is added. The text is captured when the filter is created, so
            // each keystroke installs a new filter.
            this.ListCollectionView.Filter =
                o =>
                {
                    var settings = (CameraRecordDO)o;

                    return IncludeCamera(settings) && SearchControl.FreeTextSearch(
                               e.Text,
                               new[]
                               {
                                   settings.Camera.Name,
                                   settings.Camera.Device.Manufacturer,
                                   settings.Camera.Device.Model
                               });
                };
        }

        private ObservableCollection<CameraModel> GetSelectedCameraProperties()
        {
            var cameraProperties = new ObservableCollection<CameraModel>();

            // Camera models are collected in the order of the selection, for the edit dialogs.
            foreach (CameraRecordDO cameraRecordDo in this.ListViewRecordingSettings.SelectedItems)
            {
                cameraProperties.Add(cameraRecordDo.Camera);
            }

            return cameraProperties;
        }

        private void SelectItems(IList<int> previousSelectedIds)
        {
            // Nothing is restored when there are no ids, or when no settings are loaded.
            if (previousSelectedIds == null)
            {
                return;
            }

            if (this.RecordingSettings == null)
            {
                return;
            }

            this.ListViewRecordingSettings.SelectedItems.Clear();

            // Each id is matched against the view's Items, which are filtered and sorted, and the
            // first matching row is selected again. Ids whose camera is filtered out or no longer
            // returned are skipped.
            foreach (int previousSelectedId in previousSelectedIds)
            {
                foreach (CameraRecordDO cameraRecordDO in this.ListViewRecordingSettings.Items)
                {
                    if (cameraRecordDO.Camera.Id == previousSelectedId)
                    {
                        this.ListViewRecordingSettings.SelectedItems.Add(cameraRecordDO);
                        break;
                    }
                }
            }

            // Focus goes back to the list so keyboard work can continue on the restored selection.
            this.ListViewRecordingSettings.Focus();
        }

        private IList<int> GetSelectedCameraIds()
        {
            IList<int> ids = new List<int>();

            foreach (CameraRecordDO selectedItem in this.ListViewRecordingSettings.SelectedItems)
            {
                // Selection order is kept in the list of ids. Camera.Id is unwrapped with .Value.
                ids.Add(selectedItem.Camera.Id.Value);
            }

            return ids;
        }

        /// <summary>
        /// Returns the shared "cameras affected" text only for two or more cameras. A null list, an
        /// empty one or a single camera gives null.
        /// </summary>
        private static string GetInfoTextAffectedCameras(IList cameraList)
        {
            if (cameraList == null
                || cameraList.Count <= 1)
            {
                return null;
            }

            return Properties.Resources.InfoText_CamerasAffected;
        }

        #endregion Control

        #endregion Methods
    }
}
