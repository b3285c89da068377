/*
 * Shows one server's per-camera recording settings in a sortable, searchable WPF list, and lets
 * the user edit the continuous, motion detection or manual recording rule of several selected
 * cameras at once. Choosing a server through the server selection view model loads that server's
 * records from the rule service, and InitView rebuilds the collection view, access filter, sorter
 * and initial selection. Each edit command takes the first selected row's rule as a template,
 * fetches stream configurations for all selected cameras and shows a modal dialog. On confirmation
 * it applies the result to every selected camera's own rule, sends those rules to the server,
 * refills the list from the reply and reselects the same cameras by ID. ServerSelectionViewModel
 * must be set before a server change or an edit, because both paths read its SelectedServerId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.Private.Converters;
using Client.Configuration.GeneralTab;
using Client.Configuration.Rules.RuleHandling;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.LiveView.WorkspaceLiveView;
using Prism = Telvonex.ClientCommunication.Prism;

namespace Client.Configuration.Cameras.Record.UI.Configuration
{
    public partial class RecordingSettingsDialog : Window
    {
        /// <summary>
        /// Rows the list shows; InitView replaces this view on every load, and the search box
        /// replaces its filter.
        /// </summary>
        public static readonly DependencyProperty ListCollectionViewProperty = DependencyProperty.Register(
            "ListCollectionView", typeof(CollectionView), typeof(RecordingSettingsDialog));

        /// <summary>
        /// Rows for the current server. UpdateRulesAtServerAsync clears and refills this same
        /// collection rather than assigning a new one, so the ListCollectionView built over it
        /// keeps tracking it.
        /// </summary>
        public static readonly DependencyProperty RecordingSettingsProperty = DependencyProperty.Register(
            "RecordingSettings", typeof(ObservableCollection<CameraRecordDO>), typeof(RecordingSettingsDialog));

        /// <summary>
        /// Dialog layout settings, acquired in the constructor under the "RecordingSettingsDialog"
        /// key.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(
            "Settings", typeof(IDialogSettings), typeof(RecordingSettingsDialog));

        /// <summary>
        /// Assigning this property runs ServerSelectionViewModelChanged, which subscribes the
        /// dialog to the new view model's server selection events.
        /// </summary>
        public static readonly DependencyProperty ServerSelectionViewModelProperty = DependencyProperty.Register(
            "ServerSelectionViewModel", typeof (IServerSelectionControlViewModel), typeof (RecordingSettingsDialog),
            new PropertyMetadata(ServerSelectionViewModelChanged));

        /// <summary>
        /// Used only to fetch media profiles (stream configurations) for the selected cameras.
        /// </summary>
        private readonly IConfigureLiveViewService configureLiveViewService;
        /// <summary>
        /// Loads and updates camera recording rules, always for the server currently selected in
        /// ServerSelectionViewModel.
        /// </summary>
        private readonly IRuleService ruleService;
        private readonly IViewService viewService;

        /// <summary>
        /// Recreated by SetSorter on every InitView, so header clicks sort the current collection
        /// view.
        /// </summary>
        private GridViewSorter sorter;
        /// <summary>
        /// Server whose settings were last loaded. It starts as ServerId.Empty, so the first
        /// selection of a real server triggers a load, while reselecting the same server does not.
        /// </summary>
        private ServerId currentServerId;

        public RecordingSettingsDialog()
        {
            // The lambda builds the default column set: five named columns, two with widths from
            // DefaultColumnWidths and three with fixed pixel widths.
            Settings = DialogSettingsFactory.Acquire<RecordingSettingsDialog>("RecordingSettingsDialog",
                () =>
                    {
                        var s = new DialogSettings<RecordingSettingsDialog>();
                        s.Columns.Register("Camera", DefaultColumnWidths.CameraName);
                        s.Columns.Register("Continuous", 65);
                        s.Columns.Register("MotionDetection", 95);
                        s.Columns.Register("Model", DefaultColumnWidths.DeviceModel);
                        s.Columns.Register("Info", 40);
                        return s;
                    });

            // The rule service comes from ServiceResolver and the other two services come from
            // Prism.ServiceLocator.
            ruleService = ServiceResolver.Resolve<IRuleService>();
            configureLiveViewService = Prism.ServiceLocator.Get<IConfigureLiveViewService>();
            viewService = Prism.ServiceLocator.Get<IViewService>();
            currentServerId = ServerId.Empty;

            InitializeComponent();
        }

        public CollectionView ListCollectionView
        {
            set { SetValue(ListCollectionViewProperty, value); }
            get { return (CollectionView) GetValue(ListCollectionViewProperty); }
        }

        public ObservableCollection<CameraRecordDO> RecordingSettings
        {
            set { SetValue(RecordingSettingsProperty, value); }
            get { return (ObservableCollection<CameraRecordDO>) GetValue(RecordingSettingsProperty); }
        }

        public IDialogSettings Settings
        {
            set { SetValue(SettingsProperty, value); }
            get { return (IDialogSettings) GetValue(SettingsProperty); }
        }

        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            set { SetValue(ServerSelectionViewModelProperty, value); }
            get { return (IServerSelectionControlViewModel)GetValue(ServerSelectionViewModelProperty); }
        }

        /// <summary>
        /// With null settings, an empty CollectionView over an empty string list is installed so
        /// the filter and sorter still have a view; RecordingSettings then stays null, which
        /// SetSorter and SelectItems check for.
        /// </summary>
        internal void InitView(ObservableCollection<CameraRecordDO> settings)
        {
            RecordingSettings = settings;
            ListCollectionView = settings == null ? new CollectionView(new List<string>()) : new ListCollectionView(RecordingSettings);
            // Hides null rows and cameras the user has no access to. SearchControl_TextChanged
            // later replaces this filter with one that also matches the search text.
            ListCollectionView.Filter = item =>
            {
                var setting = item as CameraRecordDO;
                if (IncludeCamera(setting))
                {
                    return true;
                }
                return false;
            };
            
            // SetSorter also chooses the initial selection, so it must run after RecordingSettings
            // has been assigned.
            SetSorter();
        }

        /// <summary>
        /// Static dependency property callback: it casts the sender back to the dialog and
        /// subscribes its handler to the new view model's ServerSelectionChanged event.
        /// </summary>
        private static void ServerSelectionViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dialog = (RecordingSettingsDialog) sender;
            var serverSelectionViewModel = (IServerSelectionControlViewModel)e.NewValue;
            serverSelectionViewModel.ServerSelectionChanged += dialog.HandleServerSelectionChanged;
        }

        /// <summary>
        /// Event handlers return void, so the async work is handed to FailOnFaulted instead of
        /// being awaited.
        /// </summary>
        private void HandleServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            HandleServerSelectionChangedAsync(e).FailOnFaulted();
        }

        private async Task HandleServerSelectionChangedAsync(ServerSelectionChangedEventArgs e)
        {
            // The new ID is stored before the await, so a second event for the same server that
            // arrives while the load runs does not start another load.
            if (e.SelectedServerId != currentServerId)
            {
                currentServerId = e.SelectedServerId;
                // The server ID for the load is read from the view model, not from the event
                // arguments.
                InitView(await ruleService.GetAllCameraRecordSettingsAsync(this, ServerSelectionViewModel.SelectedServerId));
                // Cleared after the new view exists, because InitView installed a filter that
                // ignores search text.
                searchControl.Text = string.Empty;
            }
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // After the resizing setup, any height limit on the list is lifted.
            WindowHelper.SetupResizing(this);
            ListViewRecordingSettings.MaxHeight = double.PositiveInfinity;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // The handler is removed so the view model no longer references this window after it
            // unloads.
            if (ServerSelectionViewModel != null)
            {
                ServerSelectionViewModel.ServerSelectionChanged -= HandleServerSelectionChanged;
            }
        }

        #region Private methods

        /// <summary>
        /// A row is included only if it is non-null and its camera grants the user access; Camera
        /// and UserPrivileges are dereferenced without null checks.
        /// </summary>
        private static bool IncludeCamera(CameraRecordDO settings)
        {
            return settings != null && settings.Camera.UserPrivileges.HasAccess;
        }

        private void SetSorter()
        {
            // Each sortable column is mapped to a property path on CameraRecordDO. The camera
            // column is the secondary key, so rows that tie on another column are ordered by
            // camera name.
            sorter = new GridViewSorter
                {
                    CollectionView = ListCollectionView
                };

            sorter.RegisterSortCombination(CameraColumn, "Camera.SortableName");
            sorter.RegisterSortCombination(ModelColumn, "Camera.Device.Model");
            sorter.RegisterSortCombination(ContinuousColumn, "ContinuousRecordSetting.IsEnabled");
            sorter.RegisterSortCombination(MotionDetectionColumn, "MotionDetectionRecordSetting.IsEnabled");
            sorter.SetSecondaryItem(CameraColumn);

            // The list opens sorted by camera name.
            sorter.PerformSort(this, CameraColumn);

            // The first row is preselected only when every row is configurable, otherwise nothing
            // is selected. All is true for an empty collection, so an empty list also takes the
            // first branch.
            if (RecordingSettings != null && RecordingSettings.All(c => c.IsConfigurable))
            {
                ListViewRecordingSettings.SelectedIndex = 0;
            }
            else
            {
                ListViewRecordingSettings.SelectedIndex = -1;
            }
        }

        private void ExecuteEditContinuous(object sender, ExecutedRoutedEventArgs e)
        {
            ExecuteEditContinuousAsync().FailOnFaulted();
        }

        /// <summary>
        /// The first selected row's continuous rule is cloned as the template, so edits in the
        /// dialog touch a copy until the user confirms.
        /// </summary>
        private async Task ExecuteEditContinuousAsync()
        {
            Log.Info("ControlEvent - Edit Continuous");
            Asserter.Requires(ListViewRecordingSettings.SelectedItems.Count > 0);
            
            var setting = (CameraRecordDO) ListViewRecordingSettings.SelectedItem;
            var ruleToEdit = (RuleDO) setting.ContinuousRecordSetting.Clone();

            // IDs are captured before the list is rebuilt, so the selection can be restored
            // afterwards.
            var selected = GetSelectedCameraIds();

            var cameraStreamConfigurations = await GetCameraStreamConfigurationsAsync(selected);
            // True only when every selected camera reports the same number of profiles; see
            // IsMultiConfigurationAllowed.
            bool isMultiConfigurationAllowed = IsMultiConfigurationAllowed(cameraStreamConfigurations);

            var dialog = CreateContinuousSettingDialog(cameraStreamConfigurations, ruleToEdit,
                isMultiConfigurationAllowed);
            // ShowDialog returns a nullable bool; false or null (cancel) leaves every rule
            // unchanged.
            if (dialog.ShowDialog() == true)
            {
                var rulesToUpdate = new List<RuleDO>();
                // Each selected camera's own rule receives the dialog's template, applied with
                // that camera and the shared stream configurations.
                foreach (CameraRecordDO camera in ListViewRecordingSettings.SelectedItems)
                {
                    var rule = camera.ContinuousRecordSetting;
                    rule.UpdateFromTemplate(camera.Camera, dialog.Setting, cameraStreamConfigurations, isMultiConfigurationAllowed);
                    rulesToUpdate.Add(rule);
                }

                // Refilling the list drops the selection, so SelectItems restores it from the IDs
                // captured earlier.
                await UpdateRulesAtServerAsync(rulesToUpdate);
                SelectItems(selected);
            }
        }

        private void ExecuteEditMotionDetection(object sender, ExecutedRoutedEventArgs e)
        {
            ExecuteEditMotionDetectionAsync().FailOnFaulted();
        }

        /// <summary>
        /// Same flow as the continuous edit, but each rule also gets the dialog's hysteresis and
        /// alarm choice.
        /// </summary>
        private async Task ExecuteEditMotionDetectionAsync()
        {
            Log.Info("ControlEvent - Edit Motion");
            Asserter.Requires(ListViewRecordingSettings.SelectedItems.Count > 0);
            
            var setting = (CameraRecordDO) ListViewRecordingSettings.SelectedItem;
            var ruleToEdit = (RuleDO)setting.MotionDetectionRecordSetting.Clone();

            var selected = GetSelectedCameraIds();

            var cameraStreamConfigurations = await GetCameraStreamConfigurationsAsync(selected);
            bool isMultiConfigurationAllowed = IsMultiConfigurationAllowed(cameraStreamConfigurations);

            var dialog = CreateMotionSettingDialog(cameraStreamConfigurations, ruleToEdit, isMultiConfigurationAllowed);
            if (dialog.ShowDialog() == true)
            {
                var rulesToUpdate = new List<RuleDO>();
                foreach (CameraRecordDO camera in ListViewRecordingSettings.SelectedItems)
                {
                    var rule = camera.MotionDetectionRecordSetting;
                    rule.UpdateFromTemplate(camera.Camera, dialog.Setting, cameraStreamConfigurations, isMultiConfigurationAllowed);
                    // Hysteresis is set only when the first trigger is a MotionDetectionTriggerDO;
                    // if it is another type, the value is skipped silently.
                    var trigger = rule.Triggers[0] as MotionDetectionTriggerDO;
                    if (trigger != null)
                    {
                        trigger.Hysteresis = dialog.Hysteresis;
                    }
                    // Applied per camera with that camera's name.
                    rule.HandleAlarm(dialog.IsAlarmEnabled, camera.Camera.Name);

                    rulesToUpdate.Add(rule);
                }

                await UpdateRulesAtServerAsync(rulesToUpdate);
                SelectItems(selected);
            }
        }

        private void ExecuteEditManual(object sender, ExecutedRoutedEventArgs e)
        {
            ExecuteEditManualAsync().FailOnFaulted();
        }

        /// <summary>
        /// Same flow as the continuous edit, applied to the manual recording rule; the manual
        /// dialog is not given a server ID.
        /// </summary>
        private async Task ExecuteEditManualAsync()
        {
            Log.Info("ControlEvent - Edit Manual");
            Asserter.Requires(ListViewRecordingSettings.SelectedItems.Count > 0);
            
            var setting = (CameraRecordDO) ListViewRecordingSettings.SelectedItem;
            var ruleToEdit = (RuleDO)setting.ManualRecordSetting.Clone();

            var selected = GetSelectedCameraIds();

            var cameraStreamConfigurations = await GetCameraStreamConfigurationsAsync(selected);
            bool isMultiConfigurationAllowed = IsMultiConfigurationAllowed(cameraStreamConfigurations);

            var dialog = CreateManualDialog(cameraStreamConfigurations, ruleToEdit, isMultiConfigurationAllowed);
            if (dialog.ShowDialog() == true)
            {
                var rulesToUpdate = new List<RuleDO>();
                foreach (CameraRecordDO camera in ListViewRecordingSettings.SelectedItems)
                {
                    var rule = camera.ManualRecordSetting;
                    rule.UpdateFromTemplate(camera.Camera, dialog.Setting, cameraStreamConfigurations, isMultiConfigurationAllowed);

                    rulesToUpdate.Add(rule);
                }

                await UpdateRulesAtServerAsync(rulesToUpdate);
                SelectItems(selected);
            }
        }

        /// <summary>
        /// Groups the profiles by camera ID and returns true only if every group has as many
        /// profiles as the first one. For example, cameras with 3 and 3 profiles give true, while 3
        /// and 2 give false. Null or empty input gives false, and a camera with no profiles forms
        /// no group, so it is not compared.
        /// </summary>
        private static bool IsMultiConfigurationAllowed(IEnumerable<StreamConfigurationDO> profiles)
        {
            if (profiles == null || !profiles.Any())
            {
                return false;
            }

            ILookup<int, StreamConfigurationDO> profilesPerCamera = profiles.ToLookup(
                profile => profile.CameraId,
                profile => profile
                );

            int profileCount = profilesPerCamera.First().Count();

            return profilesPerCamera.All(cameraProfiles => cameraProfiles.Count() == profileCount);
        }

        /// <summary>
        /// Owner makes the dialog modal over this window. InfoText is set only when several cameras
        /// are selected, and Profiles come from GetUniqueList over the fetched configurations.
        /// </summary>
        private SelectMotionSettingDialog CreateMotionSettingDialog(
            ObservableCollection<StreamConfigurationDO> cameraStreamConfigurations, RuleDO ruleToEdit, bool isMultiConfigurationAllowed)
        {
            var dialog = new SelectMotionSettingDialog
            {
                Owner = this,
                SelectedServerId = ServerSelectionViewModel.SelectedServerId,
                Title = Client.Properties.Resources.SelectMotionSettingDialog_Edit_Title,
                InfoText = GetInfoTextAffectedCameras(ListViewRecordingSettings.SelectedItems),
                
                Profiles = cameraStreamConfigurations.GetUniqueList(),
                Setting = ruleToEdit
            };

            // Receives the selected cameras' CameraDO objects together with the
            // multi-configuration flag.
            dialog.SetCameraProperties(GetSelectedCameraProperties(), isMultiConfigurationAllowed);
            return dialog;
        }

        /// <summary>
        /// Unlike the motion and continuous dialogs, this one is not given SelectedServerId.
        /// </summary>
        private SelectManualDialog CreateManualDialog(
            ObservableCollection<StreamConfigurationDO> cameraStreamConfigurations, RuleDO ruleToEdit, bool isMultiConfigurationAllowed)
        {
            var dialog = new SelectManualDialog
            {
                Owner = this,
                Title = Client.Properties.Resources.SelectSettingDialog_Edit_Title,
                InfoText = GetInfoTextAffectedCameras(ListViewRecordingSettings.SelectedItems),
                
                Profiles = cameraStreamConfigurations.GetUniqueList(),
                Setting = ruleToEdit
            };

            dialog.SetCameraProperties(GetSelectedCameraProperties(), isMultiConfigurationAllowed);
            return dialog;
        }

        private SelectContinuousSettingDialog CreateContinuousSettingDialog(
            ObservableCollection<StreamConfigurationDO> cameraStreamConfigurations, RuleDO ruleToEdit, bool isMultiConfigurationAllowed)
        {
            var dialog = new SelectContinuousSettingDialog
            {
                Owner = this,
                SelectedServerId = ServerSelectionViewModel.SelectedServerId,
                Title = Client.Properties.Resources.SelectContinuousSettingDialog_Edit_Title,
                InfoText = GetInfoTextAffectedCameras(ListViewRecordingSettings.SelectedItems),

                Profiles = cameraStreamConfigurations.GetUniqueList(),
                Setting = ruleToEdit
            };

            dialog.SetCameraProperties(GetSelectedCameraProperties(), isMultiConfigurationAllowed);
            return dialog;
        }

        /// <summary>
        /// Enables a command whenever at least one row is selected; Handled stops the query from
        /// routing further.
        /// </summary>
        private void CanExecuteAtLeastOne(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ListViewRecordingSettings.SelectedItems.Count > 0;
            e.Handled = true;
        }

        /// <summary>
        /// Enabled only if at least one row is selected and every selected camera has the motion
        /// detection capability; the loop stops at the first camera that lacks it.
        /// </summary>
        private void CanExecuteEditMotionDetection(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ListViewRecordingSettings.SelectedItems.Count > 0)
            {
                e.CanExecute = true;
                // Motion detection can only be allowed if all cameras have capability
                foreach (CameraRecordDO cameraRecordDo in ListViewRecordingSettings.SelectedItems)
                {
                    if (!cameraRecordDo.Camera.Capabilities.HasMotionDetection)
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
        /// Fetches media profiles for the given camera IDs from the server currently selected in
        /// the view model.
        /// </summary>
        private Task<ObservableCollection<StreamConfigurationDO>> GetCameraStreamConfigurationsAsync(IList<int> selected)
        {
            return configureLiveViewService.GetMediaProfilesAsync(this, ServerSelectionViewModel.SelectedServerId, selected);
        }
        
        private async Task UpdateRulesAtServerAsync(IList<RuleDO> rulesToUpdate)
        {
            // The server's answer holds the updated records. The collection is cleared before that
            // answer is checked, and if the answer is null the full list is fetched again.
            var cameraRecordsFromServer = await ruleService.UpdateCameraRecordingSettingsRulesAsync(rulesToUpdate, this, ServerSelectionViewModel.SelectedServerId);

            RecordingSettings.Clear();

            if (cameraRecordsFromServer == null)
            {
                cameraRecordsFromServer = await ruleService.GetAllCameraRecordSettingsAsync(this, ServerSelectionViewModel.SelectedServerId);
            }

            // If the second fetch also returns null, the list stays empty.
            if (cameraRecordsFromServer != null)
            {
                foreach (var cameraRecordDo in cameraRecordsFromServer)
                {
                    RecordingSettings.Add(cameraRecordDo);
                }
            }
        }

        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Log.Info("ControlEvent - double click");
            // A double click always opens the continuous edit; the null event arguments are never
            // read.
            ExecuteEditContinuous(sender, null);
        }

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // Sorts by the clicked header's column, using the property paths registered in
            // SetSorter.
            sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // A new filter is assigned on each text change, which re-filters the view. It keeps
            // the access check and adds a free-text match against camera name and device model.
            ListCollectionView.Filter = o =>
            {
                var setting = (CameraRecordDO) o;
                return IncludeCamera(setting) &&
                       SearchControl.FreeTextSearch(e.Text, setting.Camera.Name, setting.Camera.Device.Model);
            };
        }

        /// <summary>
        /// Collects the Camera of each selected row, in selection order, for the edit dialogs.
        /// </summary>
        private ObservableCollection<CameraDO> GetSelectedCameraProperties()
        {
            var selectedCameraProperties = new ObservableCollection<CameraDO>();
            foreach (CameraRecordDO cameraRecord in ListViewRecordingSettings.SelectedItems)
            {
                selectedCameraProperties.Add(cameraRecord.Camera);
            }

            return selectedCameraProperties;
        }

        /// <summary>
        /// Restores a selection by camera ID after the list is refilled. It searches Items, which
        /// holds only the filtered rows, so cameras hidden by the current search cannot be
        /// reselected.
        /// </summary>
        private void SelectItems(IList<int> previousSelectedIds)
        {
            if (previousSelectedIds == null)
            {
                return;
            }

            if (RecordingSettings == null)
            {
                return;
            }

            ListViewRecordingSettings.SelectedItems.Clear();

            foreach (var id in previousSelectedIds)
            {
                foreach (CameraRecordDO cameraSetting in ListViewRecordingSettings.Items)
                {
                    if (cameraSetting.Camera.Id == id)
                    {
                            ListViewRecordingSettings.SelectedItems.Add(cameraSetting);
                        break;
                    }
                }
            }

            // Returns keyboard focus to the list after the modal dialog closes.
            ListViewRecordingSettings.Focus();
        }

        /// <summary>
        /// Reads each selected row's camera ID through Id.Value, in selection order.
        /// </summary>
        private IList<int> GetSelectedCameraIds()
        {
            IList<int> selectedIds = new List<int>();
            foreach (CameraRecordDO cameraSetting in ListViewRecordingSettings.SelectedItems)
            {
                selectedIds.Add(cameraSetting.Camera.Id.Value);
            }
            return selectedIds;
        }

        /// <summary>
        /// Returns null for no camera or a single camera, so the note about several affected
        /// cameras appears only for multi-selection. It takes a non-generic IList because
        /// SelectedItems is one.
        /// </summary>
        private static string GetInfoTextAffectedCameras(IList cameraList)
        {
            if (cameraList == null || cameraList.Count <= 1)
            {
                return null;
            }

            return Client.Properties.Resources.InfoText_CamerasAffected;
        }
        private void HyperLinkEventConfiguration_Click(object sender, RoutedEventArgs e)
        {
            // This dialog closes first, and the event configuration dialog opens under this
            // dialog's own Owner, using the same selected server.
            Close();
            AcsConfiguration.ShowEventConfigurationDialogAsync(Owner, ServerSelectionViewModel.SelectedServerId).FailOnFaulted();
        }

        #endregion
    }
}
