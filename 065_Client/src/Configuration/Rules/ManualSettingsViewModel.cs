/*
 * Manual-recording rule settings view model that converts between a RuleModel and the
 * recording-profile control the view assigns to it. The Setting getter assembles a new,
 * always-enabled rule with one record action taken from the control's selected profile and
 * buffers. Its setter copies a stored rule's quality level and buffers into the control and then
 * reselects the matching profile. It has no schedule handling.
 */
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Cameras.Record.UI.Configuration;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Streaming;

namespace Client.Configuration.Rules
{
    public class ManualSettingsViewModel : ViewModelBase
    {
        public static Window Owner => Application.Current.MainWindow;

        #region Public Properties

        public SelectSettingControl SelectRecordingSettingControl { get; set; }

        /// <summary>
        /// Returns null, and ignores assignment, until SelectRecordingSettingControl is set.
        /// </summary>
        public ObservableCollection<StreamConfigurationModel> Profiles
        {
            get => SelectRecordingSettingControl?.Profiles;
            set
            {
                if(SelectRecordingSettingControl != null)
                {
                    SelectRecordingSettingControl.Profiles = value;
                }
            }
        }

        public RuleModel Setting
        {
            get
            {
                // A new rule and action are built on each read; when no profile is selected, the
                // action keeps its default camera, quality and buffer values.
                var setting = new RuleModel(null, null, ServerId.Empty);
                var record = new RecordActionModel(null, null, ServerId.Empty);
                if(SelectRecordingSettingControl?.SelectedProfile != null)
                {
                    record.PreBuffer = SelectRecordingSettingControl.PreBuffer;
                    record.PostBuffer = SelectRecordingSettingControl.PostBuffer;
                    record.CameraId = SelectRecordingSettingControl.SelectedProfile.CameraId;
                    record.CameraName = SelectRecordingSettingControl.SelectedProfile.CameraName;
                    record.QualityLevel = SelectRecordingSettingControl.SelectedProfile.QualityLevel;
                }
                setting.Actions.Add( record );
                setting.IsEnabled = true; // Manual recordings are always enabled
                return setting;
            }
            set {
                // The stored values are applied only when the first action is a RecordActionModel;
                // a null rule or any other first action leaves the control unchanged.
                var record = value?.Actions.FirstOrDefault() as RecordActionModel;
                if(record == null)
                    return;
                SelectRecordingSettingControl.SelectQualityLevel(record.QualityLevel);
                SelectRecordingSettingControl.PreBuffer = record.PreBuffer;
                SelectRecordingSettingControl.PostBuffer = record.PostBuffer;

                // SelectCurrent rebuilds Setting from the control, so it matches against the
                // control's state after the assignments above.
                SelectCurrent();
            }
        }

        #endregion

        #region Public Methods

        public void SetCameraProperties(ObservableCollection<CameraModel> cameras, bool isVideoConfigurationAllowed)
        {
            // A null or empty collection returns early; only the first camera is used, and profile
            // details show only for a single camera.
            var camera = cameras?.FirstOrDefault();
            if(camera == null)
                return;

            SelectRecordingSettingControl.Camera = camera;
            SelectRecordingSettingControl.AllowVideoConfig = isVideoConfigurationAllowed;
            SelectRecordingSettingControl.ShowProfileDetails = cameras.Count == 1;
        }

        public void UpdateSettings()
        {
            if(SelectRecordingSettingControl?.SelectedProfile == null)
                return;

            // When video configuration is allowed, a false result from WarnIfChangeMpeg4Profile
            // stops the update.
            if(SelectRecordingSettingControl.AllowVideoConfig && !SelectRecordingSettingControl.WarnIfChangeMpeg4Profile())
                return;

            // Setting builds a new rule on each read, so this action is a fresh instance filled
            // from the control, and the assignments below go to that instance.
            var action = Setting.Actions?.FirstOrDefault() as RecordActionModel;
            if(action == null)
                return;

            action.CameraId = SelectRecordingSettingControl.SelectedProfile.CameraId;
            action.CameraName = SelectRecordingSettingControl.SelectedProfile.CameraName;
            action.QualityLevel = SelectRecordingSettingControl.SelectedProfile.QualityLevel;
            action.PreBuffer = SelectRecordingSettingControl.PreBuffer;
            action.PostBuffer = SelectRecordingSettingControl.PostBuffer;
        }

        #endregion
        #region Private Methods

        private void SelectCurrent()
        {
            if(Profiles == null)
                return;

            // Selects the first profile whose quality level equals the action's and stops; with no
            // match the selection stays unchanged.
            foreach( var profile in Profiles ) {
                var action = Setting.Actions?.FirstOrDefault() as RecordActionModel;
                if(action == null)
                    return;
                if(profile.QualityLevel == action.QualityLevel) {
                    SelectRecordingSettingControl.ComboBoxProfiles.SelectedItem = profile;
                    return;
                }
            }
        }

        #endregion
    }
}
