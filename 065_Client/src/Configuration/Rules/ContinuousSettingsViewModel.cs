/*
 * Continuous-recording rule settings view model that converts between a RuleModel and the
 * recording-profile and schedule controls the view assigns to it. The Setting getter builds a new
 * rule from the current control values, SelectedSchedule and IsChecked. Its setter pushes a stored
 * rule into the controls and then reselects the matching profile and schedule.
 * SelectRecordingSettingControl must be assigned before SetCameraProperties or the Setting setter
 * run, because both dereference it.
 */
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.Record.UI.Configuration;
using Client.Configuration.Rules.Scheduling.UI;
using WindowsClientApi.Streaming;

namespace Client.Configuration.Rules {
	public class ContinuousSettingsViewModel : ViewModelBase {
		public static Window MainWindow => Application.Current.MainWindow;

		public SelectSettingControl SelectRecordingSettingControl { get; set; }

		public ScheduleControl ScheduleControl { get; set; }

		public bool IsChecked {
			get => Get<bool>();
			set => Set( value );
		}

		public bool IsMultiServerSelected {
			get => Get<bool>();
			set => Set( value );
		}

		/// <summary>
		/// The getter returns a new RuleModel on every read, holding exactly one RecordActionModel;
		/// camera, quality and buffer fields keep their defaults when no profile is selected.
		/// </summary>
		public RuleModel Setting {
			get {

				var setting = new RuleModel( null, null, ServerId.Empty ) {
					IsEnabled = IsChecked,
					Schedule = SelectedSchedule
				};

				var record = new RecordActionModel( null, null, ServerId.Empty );
				if( SelectRecordingSettingControl?.SelectedProfile != null ) {
					record.PreBuffer = SelectRecordingSettingControl.PreBuffer;
					record.PostBuffer = SelectRecordingSettingControl.PostBuffer;
					record.CameraId = SelectRecordingSettingControl.SelectedProfile.CameraId;
					record.CameraName = SelectRecordingSettingControl.SelectedProfile.CameraName;
					record.QualityLevel = SelectRecordingSettingControl.SelectedProfile.QualityLevel;
				}
				setting.Actions.Add( record );
				
				return setting;
			}
			// Only the first RecordActionModel is applied; a null rule, or one without a record
			// action, leaves everything unchanged, including the schedule and IsChecked.
			set {
				if( value != null ) {
					var recordActions = value.Actions.OfType<RecordActionModel>().Evaluate();
					if( recordActions.Any() ) {
						var record = recordActions.First();
						SelectRecordingSettingControl.SelectQualityLevel(record.QualityLevel);
						SelectRecordingSettingControl.PreBuffer = record.PreBuffer;
						SelectRecordingSettingControl.PostBuffer = record.PostBuffer;
						// SelectedSchedule is set before SelectCurrent because Setting.Schedule,
						// which SelectCurrent passes to the schedule control, is read from it.
						SelectedSchedule = value.Schedule;
						IsChecked = value.IsEnabled;

						SelectCurrent();
					}
				}
			}
		}

		public ScheduleConfigurationModel SelectedSchedule {
			get => Get<ScheduleConfigurationModel>();
			set => Set( value );
		}

		public ServerId SelectedServerId {
			get => Get<ServerId>();
			set => Set( value );
		}

		/// <summary>
		/// Each access runs the Setting getter, so this returns an action freshly built from the
		/// current control values, not a stored instance.
		/// </summary>
		public RecordActionModel RecordAction => Setting.Actions?.FirstOrDefault() as RecordActionModel;

		internal ObservableCollection<StreamConfigurationModel> Profiles {
			get => this.SelectRecordingSettingControl?.Profiles;
			set {
				if(this.SelectRecordingSettingControl != null) {
					SelectRecordingSettingControl.Profiles = value;
				}
			}
		}

		/// <summary>
		/// Only the first camera configures the control, and profile details show only when exactly
		/// one camera is passed; an empty collection leaves everything unchanged.
		/// </summary>
		public void SetCameraProperties( ObservableCollection<CameraModel> cameras, bool isVideoConfigurationAllowed ) {
			var camera = cameras.FirstOrDefault();
			if( camera == null )
				return;

			SelectRecordingSettingControl.Camera = camera;
			SelectRecordingSettingControl.AllowVideoConfig = isVideoConfigurationAllowed;
			SelectRecordingSettingControl.ShowProfileDetails = cameras.Count == 1;

			// Select current settings
			SetCurrentItem();
		}

		public void UpdateSetting() {
			// Propagates selected view settings to setting so that changes can always be saved without taking care of which page is in focus.
			if(this.SelectRecordingSettingControl?.SelectedProfile == null || this.ScheduleControl == null)
				return;

			// When video configuration is allowed, a false result from WarnIfChangeMpeg4Profile
			// aborts the update before anything is copied.
			if( SelectRecordingSettingControl.AllowVideoConfig && !SelectRecordingSettingControl.WarnIfChangeMpeg4Profile() )
				return;

			RecordAction.CameraId = SelectRecordingSettingControl.SelectedProfile.CameraId;
			RecordAction.CameraName = SelectRecordingSettingControl.SelectedProfile.CameraName;
			RecordAction.QualityLevel = SelectRecordingSettingControl.SelectedProfile.QualityLevel;
			// The schedule is copied into SelectedSchedule, where later Setting reads pick it up.
			SelectedSchedule = ScheduleControl.SelectedSchedule;
		}

		private void SetCurrentItem() {
			if( Profiles == null )
				return;

			if( Setting == null )
				return;

			// Selects the first profile whose quality level equals the action's and stops; with no
			// match the combo box selection is left as it was.
			foreach( var profile in Profiles ) {
				if( profile.QualityLevel == RecordAction.QualityLevel ) {
					SelectRecordingSettingControl.ComboBoxProfiles.SelectedItem = profile;
					break;
				}
			}

			ScheduleControl.SelectSchedule( Setting.Schedule );
		}

		/// <summary>
		/// Does the same profile and schedule matching as SetCurrentItem; it is run from the
		/// Setting setter once the stored values have been pushed into the controls.
		/// </summary>
		private void SelectCurrent() {
			if( Profiles == null )
				return;

			if( Setting == null )
				return;

			foreach( var profile in Profiles ) {
				var action = Setting.Actions?.FirstOrDefault() as RecordActionModel;
				if(profile.QualityLevel == action?.QualityLevel) {
					SelectRecordingSettingControl.ComboBoxProfiles.SelectedItem = profile;
					break;
				}
			}

			ScheduleControl.SelectSchedule(Setting.Schedule);
		}
	}
}
