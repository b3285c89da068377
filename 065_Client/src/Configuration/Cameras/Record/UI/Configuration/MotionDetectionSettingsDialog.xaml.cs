/*
 * Code-behind for the motion detection recording dialog. It exposes dependency properties for the
 * bound UI and converts between a RuleDO and the recording and schedule child controls. The
 * Setting setter pushes a rule into the controls, and the getter rebuilds a rule from them on
 * every read. It also enables the motion setup command only when the server permissions and camera
 * capabilities allow it. The initializing flag stays true until SetCameraProperties runs, so
 * change events raised while the dialog is being filled never tick the enable box.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Cameras.MotionDetection;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Server.UserPermission;
using Client.Properties;

namespace Client.Configuration.Cameras.Record.UI.Configuration
{
    public partial class MotionDetectionSettingsDialog
    {
        /// <summary>
        /// These properties are registered without metadata, so each starts at its type's default:
        /// null for InfoText and SelectedSchedule, false for the flags, TimeSpan.Zero for
        /// Hysteresis.
        /// </summary>
        public static readonly DependencyProperty InfoTextProperty = DependencyProperty.Register(
            "InfoText", 
            typeof (string), 
            typeof (MotionDetectionSettingsDialog));

        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked",
            typeof (bool),
            typeof (MotionDetectionSettingsDialog));

        public static readonly DependencyProperty SelectedScheduleProperty =
            DependencyProperty.Register(
                "SelectedSchedule",
                typeof (ScheduleConfigurationDO),
                typeof (MotionDetectionSettingsDialog));

        private static readonly DependencyProperty SelectedServerIdProperty =
            DependencyProperty.Register(
                "SelectedServerId",
                typeof(ServerId),
                typeof(MotionDetectionSettingsDialog));

        private static readonly DependencyProperty HysteresisProperty = DependencyProperty.Register(
            "Hysteresis",
            typeof (TimeSpan),
            typeof (MotionDetectionSettingsDialog));

        private static readonly DependencyProperty IsAlarmEnabledProperty = DependencyProperty.Register(
            "IsAlarmEnabled",
            typeof (bool),
            typeof (MotionDetectionSettingsDialog));

        private static readonly DependencyProperty EditMotionSettingsCommandProperty =
            DependencyProperty.Register(
                "EditMotionSettingsCommand",
                typeof(ICommand),
                typeof(MotionDetectionSettingsDialog));

        private static readonly DependencyProperty CanOpenMotionSettingsProperty =
            DependencyProperty.Register(
                "CanOpenMotionSettings",
                typeof(bool),
                typeof(MotionDetectionSettingsDialog));

        /// <summary>
        /// The cache service is resolved before InitializeComponent, so it is available to anything
        /// that runs while the XAML is loaded.
        /// </summary>
        private readonly ICacheService cacheService;

        /// <summary>
        /// This flag suppresses EnableMotionRecording while the caller fills in Setting and the
        /// camera list, so values loaded from an existing rule don't count as operator edits.
        /// </summary>
        private bool initializing = true;
        private CameraModel selectedCamera;

        public MotionDetectionSettingsDialog()
        {
            // Looks up the per-server caches that UpdateMotionSettingsAvailability later queries
            // for user permissions.
            cacheService = ServiceLocator.Get<ICacheService>();
            InitializeComponent();
            EditMotionSettingsCommand = new RelayCommandAsync(OpenMotionSettingsAsync);
        }

        public string InfoText
        {
            get { return (string) GetValue(InfoTextProperty); }
            set { SetValue(InfoTextProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public ScheduleConfigurationDO SelectedSchedule
        {
            get { return (ScheduleConfigurationDO)GetValue(SelectedScheduleProperty); }
            set { SetValue(SelectedScheduleProperty, value); }
        }

        public ServerId SelectedServerId
        {
            get { return (ServerId)GetValue(SelectedServerIdProperty); }
            // Availability is recalculated only when the value passes through this wrapper; a
            // direct SetValue, such as from a binding, skips it.
            set
            {
                SetValue(SelectedServerIdProperty, value);
                UpdateMotionSettingsAvailability();
            }
        }

        /// <summary>
        /// Each read builds a new RuleDO holding one RecordActionDO taken from the recording
        /// control, so SelectedProfile must be set. Triggers, hysteresis and the alarm action are
        /// not included; callers read Hysteresis and IsAlarmEnabled separately.
        /// </summary>
        public RuleDO Setting
        {
            get
            {
                var setting = new RuleDO(null, null, ServerId.Empty);
                setting.IsEnabled = IsChecked;
                setting.Schedule = SelectedSchedule;

                var action = new RecordActionDO(null, null, ServerId.Empty)
                {
                    PreBuffer = SelectRecordingSettingControl.PreBuffer,
                    PostBuffer = SelectRecordingSettingControl.PostBuffer,
                    CameraId = SelectRecordingSettingControl.SelectedProfile.CameraId,
                    CameraName = SelectRecordingSettingControl.SelectedProfile.CameraName,
                    QualityLevel = SelectRecordingSettingControl.SelectedProfile.QualityLevel,
                };

                setting.Actions.Add(action);

                return setting;
            }
            // A null rule, or one with no RecordActionDO, leaves the dialog unchanged. Otherwise
            // only the first record action is applied. The first trigger must be a
            // MotionDetectionTriggerDO, because the as-cast result is dereferenced without a
            // check.
            set
            {
                if (value != null)
                {
                    var recordActions = value.Actions.OfType<RecordActionDO>().Evaluate();
                    if (recordActions.Any())
                    {
                        var action = recordActions.First();
                        SelectRecordingSettingControl.SelectQualityLevel(action.QualityLevel);
                        SelectRecordingSettingControl.PreBuffer = action.PreBuffer;
                        SelectRecordingSettingControl.PostBuffer = action.PostBuffer;

                        SelectedSchedule = value.Schedule;
                        IsChecked = value.IsEnabled;

                        Hysteresis = (value.Triggers[0] as MotionDetectionTriggerDO).Hysteresis;
                        IsAlarmEnabled = value.Actions.Any(a => a is AlarmActionDO);

                        // SelectCurrent reads Setting back from the controls, so it matches the
                        // quality level that SelectQualityLevel has just applied.
                        SelectCurrent();
                    }
                }
            }
        }

        /// <summary>
        /// Every access rebuilds the whole rule through the Setting getter and returns its single
        /// record action.
        /// </summary>
        public RecordActionDO RecordAction
        {
            get { return Setting.Actions[0] as RecordActionDO; }
        }

        internal ObservableCollection<StreamConfigurationDO> Profiles
        {
            get { return SelectRecordingSettingControl.Profiles; }
            set { SelectRecordingSettingControl.Profiles = value; }
        }

        public TimeSpan Hysteresis
        {
            get { return (TimeSpan) GetValue(HysteresisProperty); }
            set { SetValue(HysteresisProperty, value); }
        }

        public bool IsAlarmEnabled
        {
            get { return (bool) GetValue(IsAlarmEnabledProperty); }
            set { SetValue(IsAlarmEnabledProperty, value); }
        }

        public bool CanOpenMotionSettings
        {
            get { return (bool) GetValue(CanOpenMotionSettingsProperty); }
            set { SetValue(CanOpenMotionSettingsProperty, value); }
        }

        public ICommand EditMotionSettingsCommand
        {
            get { return (ICommand) GetValue(EditMotionSettingsCommandProperty); }
            set { SetValue(EditMotionSettingsCommandProperty, value); }
        }

        private CameraModel SelectedCamera
        {
            get
            {
                return selectedCamera;
            }
            set
            {
                selectedCamera = value;
                UpdateMotionSettingsAvailability();
            }
        }

        /// <summary>
        /// The list needs at least one camera, because cameras[0] always feeds the recording
        /// control. With two or more cameras, SelectedCamera stays null, which keeps
        /// CanOpenMotionSettings false, and an explanatory line is appended to InfoText. A newline
        /// separates it from any existing text.
        /// </summary>
        public void SetCameraProperties(ObservableCollection<CameraModel> cameras, bool isVideoConfigurationAllowed)
        {
            SelectRecordingSettingControl.Camera = cameras[0];
            if (cameras.Count == 1)
            {
                SelectedCamera = cameras[0];
            }
            else
            {
                if (!string.IsNullOrEmpty(InfoText))
                {
                    InfoText += Environment.NewLine;
                }

                InfoText += Resources.MotionDetectionSettings_OnlySingleCamera;
            }

            SelectRecordingSettingControl.AllowVideoConfig = isVideoConfigurationAllowed;
            SelectRecordingSettingControl.ShowProfileDetails = cameras.Count == 1;

            // Only after this point do control change events tick the enable box.
            initializing = false;
        }

        /// <summary>
        /// Selects the first profile whose QualityLevel equals that of the record action, then
        /// selects the rule's schedule in the schedule control. If Profiles is null, nothing is
        /// selected.
        /// </summary>
        private void SelectCurrent()
        {
            if (Profiles == null)
            {
                return;
            }

            if (Setting == null)
            {
                return;
            }

            foreach (StreamConfigurationDO profile in Profiles)
            {
                // Setting is rebuilt from the controls on each loop pass, so this reads the
                // quality level that is currently selected.
                var action = (RecordActionDO)Setting.Actions[0];
                if (profile.QualityLevel == action.QualityLevel)
                {
                    SelectRecordingSettingControl.ComboBoxProfiles.SelectedItem = profile;
                    break;
                }
            }

            ScheduleControl.SelectSchedule(Setting.Schedule);
        }

        /// <summary>
        /// The dialog closes only if both validations pass. The schedule is copied from
        /// ScheduleControl before DialogResult is set, so the caller reads the confirmed schedule
        /// afterwards.
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - OK clicked");
            if (this.ValidateAndUpdate() && ScheduleControl.ValidateSelected())
            {
                SelectedSchedule = ScheduleControl.SelectedSchedule;
                DialogResult = true;
            }
        }

        private void SelectMotionSettingDialog_Loaded(object sender, RoutedEventArgs e)
        {
            ApplyInfoText();
        }

        /// <summary>
        /// Runs on Loaded, so text appended by SetCameraProperties beforehand is shown. A null
        /// InfoText hides the border, but an empty string still shows it.
        /// </summary>
        private void ApplyInfoText()
        {
            if (InfoText == null)
            {
                InfoBorderControl.Visibility = Visibility.Collapsed;
            }
            else
            {
                InfoBorderControl.Text = InfoText;
            }
        }

        /// <summary>
        /// Called from the setters of both SelectedServerId and SelectedCamera, so the result is
        /// correct whichever is assigned last. For example, an empty server id gives false at once.
        /// A valid server with a cached permission set, a single camera that has motion detection,
        /// and the CanManageCameras permission gives true. A missing cache gives false.
        /// </summary>
        private void UpdateMotionSettingsAvailability()
        {
            if (SelectedServerId == (ServerId)Guid.Empty)
            {
                CanOpenMotionSettings = false;
                return;
            }

            IUserPermissionCache permissionCache = cacheService.TryGetCache<IUserPermissionCache>(SelectedServerId);

            CanOpenMotionSettings =
                permissionCache != null
                && SelectedCamera != null
                && SelectedCamera.Capabilities.HasMotionDetection
                && permissionCache.Permissions.CanManageCameras;
        }

        /// <summary>
        /// For a disabled camera the operator is asked first, and answering No stops here. When the
        /// motion detection dialog reports true, the enable box is ticked so that the new
        /// configuration takes effect.
        /// </summary>
        private async Task OpenMotionSettingsAsync()
        {
            Log.Info("ControlEvent - setup clicked");
            if (!SelectedCamera.IsEnabled)
            {
                MessageBoxResult result = MessageBox.Show(
                        Owner,
                        Resources.EditConfigurationForDisabledCamera,
                        Owner.Title,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);

                if (result == MessageBoxResult.No)
                {
                    Log.Info("Edit motion detection - the camera is disabled and the user decided not to edit");
                    return;
                }
                
                Log.Info("Edit motion detection - the camera is disabled but the user decided to edit anyway");
            }

            var motionDetectionVersionChecker = ServiceLocator.Get<IMotionDetectionVersionChecker>();

            if (await motionDetectionVersionChecker.OpenMotionDetectionConfigurationDialogAsync(new WindowWrapper(this), SelectedCamera))
            {
                EnableMotionRecording();
            }
        }

        /// <summary>
        /// Generic change handler; like the routed variant below, it only forwards to
        /// EnableMotionRecording.
        /// </summary>
        private void OnPropertyChanged(object sender, EventArgs e)
        {
            EnableMotionRecording();
        }

        /// <summary>
        /// Handles double-valued routed changes and forwards them in the same way.
        /// </summary>
        private void OnRoutedPropertyChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            EnableMotionRecording();
        }

        /// <summary>
        /// Once initialization has finished, any edit to the recording settings ticks the enable
        /// box. The box is never cleared here.
        /// </summary>
        private void EnableMotionRecording()
        {
            if (!initializing)
            {
                IsChecked = true;
            }
        }
    }
}
