/*
 * Backs the motion-recording part of a rule editor. It copies a rule's values onto a
 * recording-setting control and a schedule control, and builds a rule back from them.
 * SelectRecordingSettingControl and ScheduleControl are assigned from outside and are used without
 * null checks by the Setting setter, SetCameraProperties and SelectCurrent, so they must be set
 * first. SetCameraProperties decides whether the motion-detection dialog may be opened. The edit
 * command opens that dialog for the single selected camera and then switches the rule on.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.UI.Configuration;
using Client.Configuration.Cameras.MotionDetection;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.Scheduling.UI;
using Client.Properties;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Rules
{
	public class MotionSettingsViewModel : ViewModelBase
	{
		private CameraModel selectedCamera;

		public MotionSettingsViewModel()
		{
			EditMotionSettingsCommand = new RelayCommandAsync(OpenMotionSettingsAsync);
		}
		public ICommand EditMotionSettingsCommand { get; set; }
		/// <summary>
		/// Dialogs and message boxes are parented to the application's main window.
		/// </summary>
		public static Window Owner => Application.Current.MainWindow;

		public SelectSettingControl SelectRecordingSettingControl { get; set; }
		public ScheduleControl ScheduleControl { get; set; }
		public ServerId SelectedServerId
		{
			get => Get<ServerId>();
			set => Set(value);
		}

		public bool IsChecked
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool IsMultiServerSelected
		{
			get => Get<bool>();
			set => Set(value);
		}

		public ScheduleConfigurationModel SelectedSchedule
		{
			get => Get<ScheduleConfigurationModel>();
			set => Set(value);
		}

		public TimeSpan Hysteresis
		{
			get => Get<TimeSpan>();
			set => Set(value);
		}

		public bool IsAlarmEnabled
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool CanOpenMotionSettings
		{
			get => Get<bool>();
			set => Set(value);
		}

		public ObservableCollection<StreamConfigurationModel> Profiles
		{
			// The profiles live on the recording-setting control; without a control the getter
			// yields null and assignments are dropped.
			get => SelectRecordingSettingControl?.Profiles;
			set
			{
				if (SelectRecordingSettingControl != null)
				{
					SelectRecordingSettingControl.Profiles = value;
				} 
			}
		}

		public System.Collections.Generic.IEnumerable<object> SelectedCameras { get; set; }

		public RuleModel Setting
		{
			// Each read builds a fresh rule with one record action. Camera, quality and buffers
			// are copied only when a profile is selected; otherwise the record action keeps its
			// defaults.
			get
			{
				RuleModel ruleModel = new RuleModel((int?)null, (int?)null, ServerId.Empty);
				ruleModel.IsEnabled = IsChecked;
				ruleModel.Schedule = SelectedSchedule;
				RecordActionModel recordActionModel = new RecordActionModel((int?)null, (int?)null, ServerId.Empty);
				if (SelectRecordingSettingControl?.SelectedProfile != null)
				{
					recordActionModel.PreBuffer = SelectRecordingSettingControl.PreBuffer;
					recordActionModel.PostBuffer = SelectRecordingSettingControl.PostBuffer;
					recordActionModel.CameraId = SelectRecordingSettingControl.SelectedProfile.CameraId;
					recordActionModel.CameraName = SelectRecordingSettingControl.SelectedProfile.CameraName;
					recordActionModel.QualityLevel = SelectRecordingSettingControl.SelectedProfile.QualityLevel;
				}
				ruleModel.Actions.Add(recordActionModel);
				return ruleModel;
			}
			set
			{
				if(value == null)
					return;

				var actions = value.Actions.OfType<RecordActionModel>().Evaluate();
				// Only rules that contain a record action are applied, and the first one supplies
				// quality and buffers. A rule without a record action changes nothing, not even
				// the schedule or the enabled state.
				if (actions.Any())
				{
					var action = actions.First();
					SelectRecordingSettingControl.SelectQualityLevel(action.QualityLevel);
					SelectRecordingSettingControl.PreBuffer = action.PreBuffer;
					SelectRecordingSettingControl.PostBuffer = action.PostBuffer;
					SelectedSchedule = value.Schedule;
					IsChecked = value.IsEnabled;
					var firstTrigger = value.Triggers?.FirstOrDefault();
					var trigger = firstTrigger as MotionDetectionTriggerModel;
					// Hysteresis comes only from a first trigger that is a motion-detection
					// trigger; any other first trigger, or none, gives zero.
					Hysteresis = trigger?.Hysteresis ?? TimeSpan.Zero;
					IsAlarmEnabled = value.Actions.Any(a => a is AlarmActionModel);
					SelectCurrent();
				}
			}
		}

		private CameraModel SelectedCamera
		{
			get => selectedCamera;
			set => selectedCamera = value;
		}

		public void SetCameraProperties(System.Collections.ObjectModel.ObservableCollection<CameraModel> cameras, bool isVideoConfigurationAllowed)
		{
			// An empty camera list disables the dialog and leaves the control's camera as it was.
			var camera = cameras.FirstOrDefault();
			if (camera == null)
			{
				CanOpenMotionSettings = false;
				return;
			}

			SelectRecordingSettingControl.Camera = camera;

			// Only a single camera can be edited, and only if it reports motion-detection
			// capability and a server is selected. With two or more cameras, the first still feeds
			// the control, but the dialog stays disabled and profile details are hidden.
			if (cameras.Count == 1)
			{
				SelectedCamera = camera;
				CanOpenMotionSettings = (camera.Capabilities?.HasMotionDetection ?? false) && SelectedServerId != ServerId.Empty;
			}
			else
				CanOpenMotionSettings = false;

			SelectRecordingSettingControl.AllowVideoConfig = isVideoConfigurationAllowed;
			SelectRecordingSettingControl.ShowProfileDetails = cameras.Count == 1;
		}

		public void UpdateSettings()
		{
			SelectedSchedule = ScheduleControl?.SelectedSchedule;
		}

		public void EnableMotionRecording()
		{
			IsChecked = true;
		}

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
			// Each pass rebuilds Setting from the control, so each profile's quality level is
			// compared with the level of the profile currently selected there. The first match
			// becomes the combo box's selection.
			foreach (StreamConfigurationModel profile in Profiles)
			{
				var actions = Setting.Actions;
				var recordAction = actions?.FirstOrDefault() as RecordActionModel;
				WindowsClientApi.Streaming.MediaStreaming.QualityLevel? value = profile.QualityLevel;
				if (value == recordAction?.QualityLevel)
				{
					SelectRecordingSettingControl.ComboBoxProfiles.SelectedItem = profile;
					break;
				}
			}
			// Reapplies the schedule taken from the rule, since Setting.Schedule returns
			// SelectedSchedule.
			ScheduleControl.SelectSchedule(Setting.Schedule);
		}
		private async Task OpenMotionSettingsAsync()
		{
			Log.Info("ControlEvent - setup clicked");
			// SelectedCamera is assigned only when exactly one camera was passed to
			// SetCameraProperties. For a disabled camera the user must confirm before editing, and
			// answering No ends the command.
			if(!SelectedCamera.IsEnabled)
			{
				MessageBoxResult result = MessageBox.Show(Owner,
														  Resources.EditConfigurationForDisabledCamera,
														  Owner.Title, 
														  MessageBoxButton.YesNo, 
														  MessageBoxImage.Question);
				if(result == MessageBoxResult.No)
				{
					Log.Info("Edit motion detection - the camera is disabled and the user decided not to edit");
					return;
				}
				else
				{
					Log.Info("Edit motion detection - the camera is disabled but the user decided to edit anyway");
				}
			}

			IMotionDetectionVersionChecker versionChecker = ServiceLocator.Get<IMotionDetectionVersionChecker>();
			await versionChecker.OpenMotionDetectionConfigurationDialogAsync(new WindowWrapper(Owner), SelectedCamera);
			// Once the dialog task completes, motion recording is switched on by checking the
			// rule.
			EnableMotionRecording();
		}
	}
}
