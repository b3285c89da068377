/*
 * A WPF dialog that edits a motion-triggered recording rule for one or more cameras. Assigning
 * Setting spreads a RuleDO across the embedded recording and schedule controls and the dialog's
 * own properties; reading Setting builds a new RuleDO from the current control state.
 * SetCameraProperties is expected before user interaction: it supplies the camera and clears the
 * initializing flag, after which edits in the embedded controls tick IsChecked. OK validates
 * bindings and the schedule, copies the schedule back and closes with a true result, while the
 * edit command opens the motion detection configuration for a single camera.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Cameras.MotionDetection;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.Record.UI.Configuration
{
    /// <summary>
    /// Interaction logic for SelectMotionSettingDialog.xaml
    /// </summary>
    public partial class SelectMotionSettingDialog : Window
	{
		/// <summary>
		/// Shown in the info border when the window loads; SetCameraProperties may append a note to
		/// it.
		/// </summary>
		public static readonly DependencyProperty InfoTextProperty =
			DependencyProperty.Register("InfoText", typeof(String), typeof(SelectMotionSettingDialog));

		public static readonly DependencyProperty IsCheckedProperty =
			DependencyProperty.Register("IsChecked", typeof(bool), typeof(SelectMotionSettingDialog));

		public static readonly DependencyProperty SelectedScheduleProperty =
			DependencyProperty.Register("SelectedSchedule", typeof(ScheduleConfigurationDO), typeof(SelectMotionSettingDialog));

		/// <summary>
		/// Checked by CanOpenMotionSettings; an empty Guid keeps the edit command disabled.
		/// </summary>
		private static readonly DependencyProperty SelectedServerIdProperty =
			DependencyProperty.Register("SelectedServerId", typeof(ServerId), typeof (SelectMotionSettingDialog));

		private static readonly DependencyProperty HysteresisProperty = 
			DependencyProperty.Register("Hysteresis", typeof(TimeSpan), typeof(SelectMotionSettingDialog));

		private static readonly DependencyProperty IsAlarmEnabledProperty =
		DependencyProperty.Register("IsAlarmEnabled", typeof(bool), typeof(SelectMotionSettingDialog));

		private static readonly DependencyProperty EditMotionSettingsCommandProperty = 
			DependencyProperty.Register("EditMotionSettingsCommand", typeof(ICommand), typeof(SelectMotionSettingDialog));

	    private readonly ICacheService cacheService = ServiceLocator.Get<ICacheService>();

	    /// <summary>
	    /// Stays true until SetCameraProperties finishes, so values loaded before then do not tick
	    /// IsChecked through EnableMotionRecording.
	    /// </summary>
	    private bool initializing = true;

		public SelectMotionSettingDialog()
		{
			InitializeComponent();
            // CanOpenMotionSettings gates the command, so it is only enabled once a server id and
            // a single camera are known.
            EditMotionSettingsCommand = new RelayCommandAsync(OpenMotionSettingsAsync, CanOpenMotionSettings);
        }

		public string InfoText
		{
			get { return (string)GetValue(InfoTextProperty); }
			set { SetValue(InfoTextProperty, value); }
		}

		public bool IsChecked
		{
			get { return (bool)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value);}
		}

		public ScheduleConfigurationDO SelectedSchedule
		{
			get { return (ScheduleConfigurationDO) GetValue(SelectedScheduleProperty); }

			set { SetValue(SelectedScheduleProperty, value); }
		}

		public ServerId SelectedServerId
		{
			get { return (ServerId)GetValue(SelectedServerIdProperty); }
			set { SetValue(SelectedServerIdProperty, value); }
		}

		internal ObservableCollection<StreamConfigurationDO> Profiles
		{
			get { return SelectRecordingSettingControl.Profiles; }
			set { SelectRecordingSettingControl.Profiles = value; }
		}

		public RuleDO Setting
		{
			get 
			{
				// A fresh rule is built on every read, and neither Hysteresis nor IsAlarmEnabled
				// is written into it here.
				var ruleDO = new RuleDO();
				ruleDO.IsEnabled = IsChecked;
				ruleDO.Schedule = SelectedSchedule;
				var recordActionDO = new RecordActionDO();
				recordActionDO.CameraStreamConfiguration = SelectRecordingSettingControl.SelectedProfile;
				recordActionDO.PreBuffer = SelectRecordingSettingControl.PreBuffer;
				recordActionDO.PostBuffer = SelectRecordingSettingControl.PostBuffer;
				ruleDO.Actions.Add(recordActionDO);
				
                return ruleDO;
			}
			set 
			{
				// A null rule, or one with no RecordActionDO, leaves every control unchanged.
				if (value != null)
				{
					var evaluated =
						value.Actions.OfType<RecordActionDO>()
						.Evaluate();

					if (evaluated.Any())
					{
						// When the rule holds several record actions, only the first one is
						// loaded.
						var action = evaluated.First();

						SelectRecordingSettingControl.SelectedProfile = action.CameraStreamConfiguration;
						SelectRecordingSettingControl.PreBuffer = action.PreBuffer;
						SelectRecordingSettingControl.PostBuffer = action.PostBuffer;
						SelectedSchedule = value.Schedule;
						IsChecked = value.IsEnabled;
						// The rule's first trigger must be a MotionDetectionTriggerDO; with any
						// other type the cast yields null and reading Hysteresis throws.
						Hysteresis = (value.Triggers[0] as MotionDetectionTriggerDO).Hysteresis;
						IsAlarmEnabled = value.Actions.Any(a => a is AlarmActionDO);
						// Runs last because it reads Setting, which is rebuilt from the values
						// assigned just above.
						SelectCurrent();
					}

				}
			}
		}

        /// <summary>
        /// Each read builds a whole new Setting and returns its first action as a RecordActionDO.
        /// </summary>
        public RecordActionDO RecordAction
	    {
	        get { return Setting.Actions[0] as RecordActionDO; }
	    }

		public TimeSpan Hysteresis
		{
			get { return (TimeSpan)GetValue(HysteresisProperty); }
			set
			{
				SetValue(HysteresisProperty, value);
			}
		}

		public bool IsAlarmEnabled
		{
			get { return (bool)GetValue(IsAlarmEnabledProperty); }
			set
			{
				SetValue(IsAlarmEnabledProperty, value);
			}
		}

        public ICommand EditMotionSettingsCommand
        {
            get { return (ICommand)GetValue(EditMotionSettingsCommandProperty); }
            set { SetValue(EditMotionSettingsCommandProperty, value); }
        }

	    private CameraDO SelectedCamera { get; set; }

	    /// <summary>
	    /// The cameras list must not be empty, because its first entry is always passed to the
	    /// recording control. With exactly one camera it becomes SelectedCamera; with more,
	    /// SelectedCamera stays null, the edit command stays disabled, profile details are hidden
	    /// and a note is added to InfoText.
	    /// </summary>
	    public void SetCameraProperties(ObservableCollection<CameraDO> cameras, bool isVideoConfigurationAllowed)
		{
			SelectRecordingSettingControl.Camera = cameras[0];
			if (cameras.Count == 1)
			{
			    SelectedCamera = cameras[0];
			}
			else
			{
				// A newline is inserted only when text already exists, so the note never starts
				// with a blank line.
				if(!string.IsNullOrEmpty(InfoText))
				{
					InfoText += Environment.NewLine;
				}
				InfoText += Client.Properties.Resources.MotionDetectionSettings_OnlySingleCamera;
			}
			SelectRecordingSettingControl.AllowVideoConfig = isVideoConfigurationAllowed;
			SelectRecordingSettingControl.ShowProfileDetails = cameras.Count == 1;
			initializing = false;
		}

		/// <summary>
		/// Selects the profile whose QualityLevel matches the record action's stream configuration,
		/// then selects the rule's schedule.
		/// </summary>
		private void SelectCurrent()
		{
			if (Profiles == null)
				return;

			if (Setting == null)
				return;

			foreach (var profile in Profiles)
			{
				// Setting is rebuilt from the control state on every iteration.
				var recordAction = (RecordActionDO) Setting.Actions[0];

				if (profile.QualityLevel == recordAction.CameraStreamConfiguration.QualityLevel)
				{
					// Only the first profile with a matching quality level is selected.
					SelectRecordingSettingControl.ComboBoxProfiles.SelectedItem = profile;
					break;
				}
			}

			ScheduleControl.SelectSchedule(Setting.Schedule);
		}

		private void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			Log.Info("ControlEvent - OK clicked");
			// Both checks must pass; otherwise the dialog stays open and SelectedSchedule keeps
			// its earlier value.
			if (DataBindingHelper.ValidateAndUpdate(this) && ScheduleControl.ValidateSelected())
			{
				SelectedSchedule = ScheduleControl.SelectedSchedule;
				DialogResult = true;
			}
		}

		private void SelectMotionSettingDialog_Loaded(object sender, RoutedEventArgs e)
		{
			ApplyInfoText();
		}

		private void ApplyInfoText()
		{
			// Only null collapses the border; an empty string still shows it, with no text.
			if (InfoText == null)
			{
				InfoBorderControl.Visibility = Visibility.Collapsed;
				return;
			}
			InfoBorderControl.Text = InfoText;
		}

        private bool CanOpenMotionSettings()
        {
            if (SelectedServerId == (ServerId)Guid.Empty)
            {
                return false;
            }

            var userPermission = cacheService.TryGetCache<IUserPermissionCache>(SelectedServerId);
            // Enabling needs four things: a cached permission set for the server, a single
            // selected camera, the motion detection capability and the CanManageCameras
            // permission.
            if (userPermission == null || SelectedCamera == null || !SelectedCamera.Capabilities.HasMotionDetection || !userPermission.Permissions.CanManageCameras)
            {
                return false;
            }

            return true;
        }

        private async Task OpenMotionSettingsAsync()
        {
            Log.Info("ControlEvent - setup clicked");
            // For a disabled camera the user confirms first; answering No ends the command without
            // opening the configuration.
            if (!SelectedCamera.IsEnabled)
            {
                var messageBoxResult = MessageBox.Show(Owner, Client.Properties.Resources.EditConfigurationForDisabledCamera, Owner.Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (messageBoxResult == MessageBoxResult.No)
                {
                    Log.Info("Edit motion detection - the camera is disabled and the user decided not to edit");
                    return;
                }

                Log.Info("Edit motion detection - the camera is disabled but the user decided to edit anyway");
            }

            var motionDetectionVersionChecker = ServiceLocator.Get<IMotionDetectionVersionChecker>();
            // Awaited, so the rule is marked enabled only after the configuration dialog has
            // finished.
            await motionDetectionVersionChecker.OpenMotionDetectionConfigurationDialogAsync(Owner, SelectedCamera);
            
            EnableMotionRecording();
        }

        /// <summary>
        /// Wired to change events of the dialog's controls; any such change marks the rule as
        /// enabled.
        /// </summary>
        private void OnPropertyChanged(object sender, EventArgs e)
        {
            EnableMotionRecording();
        }

        private void OnRoutedPropertyChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            EnableMotionRecording();
        }

        private void EnableMotionRecording()
        {
            // During initialization the loaded values are left untouched, so the saved enabled
            // state is kept.
            if (!initializing)
            {
                IsChecked = true;
            }
        }
	}
}
