/*
 * Edits a manual recording setting by passing all state through the embedded recording-setting
 * control. Callers fill Profiles and call SetCameraProperties, then assign Setting to push its
 * quality level and buffers into the control and select the matching profile. Reading Setting or
 * RecordAction builds a new rule holding one enabled record action from the control's current
 * values, so nothing is cached between reads. OK validates the bindings, and also the control's
 * profile-change warning when video configuration is allowed, before closing with a true result.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cameras.Data;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;

namespace Client.Configuration.Cameras.Record.UI.Configuration
{
    /// <summary>
    /// Interaction logic for ManualRecordingSettingsDialog.xaml
    /// </summary>
    public partial class ManualRecordingSettingsDialog
    {
        #region Dependency properties
        /// <summary>
        /// Backing store for InfoText, registered without metadata, so it defaults to null and has
        /// no change callback.
        /// </summary>
        public static readonly DependencyProperty InfoTextProperty =
          DependencyProperty.Register(nameof(InfoText), typeof(string), typeof(ManualRecordingSettingsDialog));

        #endregion

        public ManualRecordingSettingsDialog()
        {
            InitializeComponent();
        }

        #region Public properties
        public string InfoText
        {
            get { return (string)GetValue(InfoTextProperty); }
            set { SetValue(InfoTextProperty, value); }
        }

        public ObservableCollection<StreamConfigurationDO> Profiles
        {
            get { return SelectRecordingSettingControl.Profiles; }
            set { SelectRecordingSettingControl.Profiles = value; }
        }

        public RuleDO Setting
        {
            // Each read builds a new rule and record action from the control, so edits to the
            // returned object do not reach the dialog; SelectedProfile must be non-null or the
            // read throws.
            get
            {
                var recordingSetting = new RuleDO(null, null, ServerId.Empty);
                var recordActionDO = new RecordActionDO(null, null, ServerId.Empty)
                {
                    PreBuffer = SelectRecordingSettingControl.PreBuffer,
                    PostBuffer = SelectRecordingSettingControl.PostBuffer,
                    CameraId = SelectRecordingSettingControl.SelectedProfile.CameraId,
                    CameraName = SelectRecordingSettingControl.SelectedProfile.CameraName,
                    QualityLevel = SelectRecordingSettingControl.SelectedProfile.QualityLevel
                };
                recordingSetting.Actions.Add(recordActionDO);

                recordingSetting.IsEnabled = true;

                return recordingSetting;
            }
            set
            {
                if (value != null)
                {
                    // Only the first action is read, and it must be a RecordActionDO: the cast
                    // yields null otherwise, and the next line dereferences it.
                    var recordAction = value.Actions[0] as RecordActionDO;

                    SelectRecordingSettingControl.SelectQualityLevel(recordAction.QualityLevel);
                    SelectRecordingSettingControl.PreBuffer = recordAction.PreBuffer;
                    SelectRecordingSettingControl.PostBuffer = recordAction.PostBuffer;

                    // Runs after the quality level and buffers are applied, so the profile combo
                    // box follows the control's new state.
                    SelectCurrent();
                }
            }
        }

        public RecordActionDO RecordAction
        {
            // Rebuilt through Setting on every read, so it always reflects the control's current
            // values.
            get { return Setting.Actions[0] as RecordActionDO; }
        }
        #endregion

        public void SetCameraProperties(ObservableCollection<CameraModel> cameras, bool isVideoConfigurationAllowed)
        {
            // Only the first camera drives the control, so the collection must hold at least one
            // item; profile details are shown only when exactly one camera is passed.
            SelectRecordingSettingControl.Camera = cameras[0];
            SelectRecordingSettingControl.AllowVideoConfig = isVideoConfigurationAllowed;
            SelectRecordingSettingControl.ShowProfileDetails = (cameras.Count == 1);
        }

        #region Private methods

        /// <summary>Selects default (after any changes)</summary>
        private void SelectCurrent()
        {
            // With no profiles loaded, nothing is selected.
            if (Profiles == null) return;

            foreach (StreamConfigurationDO profile in Profiles)
            {
                // Setting is rebuilt on each pass, so the compared level is that of the control's
                // currently selected profile; for example, a selected profile at level 2 selects
                // the first profile in Profiles at level 2.
                var action = (RecordActionDO) Setting.Actions[0];
                if ((profile.QualityLevel != action.QualityLevel))
                {
                    continue;
                }
                SelectRecordingSettingControl.ComboBoxProfiles.SelectedItem = profile;
                return;
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - OK clicked");

            // ValidateAndUpdate takes an array of root objects, and the dialog itself is the only
            // root.
            var dataBinding = new DependencyObject[1];
            dataBinding[0] = this;
            if(DataBindingHelper.ValidateAndUpdate(dataBinding))
            {
                // The MPEG-4 warning runs only when video configuration is allowed, and a false
                // result keeps the dialog open.
                if (!SelectRecordingSettingControl.AllowVideoConfig || SelectRecordingSettingControl.WarnIfChangeMpeg4Profile())
                {
                    var recordAction = Setting.Actions[0] as RecordActionDO;
                    recordAction.CameraId = SelectRecordingSettingControl.SelectedProfile.CameraId;
                    recordAction.CameraName = SelectRecordingSettingControl.SelectedProfile.CameraName;
                    recordAction.QualityLevel = SelectRecordingSettingControl.SelectedProfile.QualityLevel;
                    recordAction.PreBuffer = SelectRecordingSettingControl.PreBuffer;
                    recordAction.PostBuffer = SelectRecordingSettingControl.PostBuffer;

                    // Setting DialogResult closes a dialog shown with ShowDialog; callers then
                    // read Setting or RecordAction, which rebuild from the control.
                    DialogResult = true;
                }
            }
            
        }

        private void SelectManualDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
