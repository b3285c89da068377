namespace Client.Configuration.Cameras.Record.UI.Configuration
{
    #region using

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

    #endregion

    /// <summary>
    /// Selects the recording setting for the manual trigger feature. The rule is edited for source "Manually",
    /// target "Triggering cameras", and action "Record video on ... with the ... profile".
    /// </summary>
    public partial class SelectManualDialog
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectManualDialog"/> class.
        /// </summary>
        public SelectManualDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the info text dependency property.
        /// </summary>
        public static readonly DependencyProperty InfoTextProperty =
            DependencyProperty.Register("InfoText", typeof(string), typeof(SelectManualDialog));

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the info text.
        /// </summary>
        public string InfoText
        {
            get
            {
                return (string)this.GetValue(InfoTextProperty);
            }

            set
            {
                this.SetValue(InfoTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the profiles.
        /// </summary>
        public ObservableCollection<StreamConfigurationDO> Profiles
        {
            get
            {
                return this.SelectRecordingSettingControl.Profiles;
            }

            set
            {
                this.SelectRecordingSettingControl.Profiles = value;
            }
        }

        /// <summary>
        /// Gets or sets the manual trigger setting.
        /// </summary>
        public RuleDO Setting
        {
            get
            {
                // Each read builds a new rule from the control's current state, so two reads never
                // return the same instance. The rule holds exactly one RecordActionDO and is
                // always enabled.
                RuleDO setting = new RuleDO(null, null, ServerId.Empty);
                RecordActionDO action = new RecordActionDO(null, null, ServerId.Empty);

                action.CameraStreamConfiguration = this.SelectRecordingSettingControl.SelectedProfile;
                action.PreBuffer = this.SelectRecordingSettingControl.PreBuffer;
                action.PostBuffer = this.SelectRecordingSettingControl.PostBuffer;

                setting.Actions.Add(action);
                setting.IsEnabled = true;

                return setting;
            }

            set
            {
                if (value != null)
                {
                    // The assigned rule's first action must be a RecordActionDO. A null rule is
                    // ignored and leaves the control as it was.
                    var action = value.Actions[0] as RecordActionDO;
                    this.SelectRecordingSettingControl.SelectedProfile = action.CameraStreamConfiguration;
                    this.SelectRecordingSettingControl.PreBuffer = action.PreBuffer;
                    this.SelectRecordingSettingControl.PostBuffer = action.PostBuffer;
                    // Called after the profile and buffers are copied into the control, because
                    // SelectCurrent reads them back through the Setting getter.
                    this.SelectCurrent();
                }
            }
        }

        /// <summary>
        /// Gets the record action corresponding to the setting. Only valid after the dlg has been closed.
        /// </summary>
        /// <remarks>Only valid after the dlg has been closed.</remarks>
        public RecordActionDO RecordAction
        {
            // Goes through the Setting getter, so it returns a fresh action built from the
            // control's current profile and buffers.
            get { return this.Setting.Actions[0] as RecordActionDO; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Sets the camera properties.
        /// </summary>
        /// <param name="cameras">
        /// The cameras.
        /// </param>
        /// <param name="isVideoConfigurationAllowed">
        /// Operator is allowed to configure video profiles. 
        /// </param>
        public void SetCameraProperties(ObservableCollection<CameraDO> cameras, bool isVideoConfigurationAllowed)
        {
            // The cameras list must hold at least one camera. Unlike the continuous dialog, no
            // profile is preselected here; that happens when Setting is assigned.
            this.SelectRecordingSettingControl.Camera = cameras[0];
            this.SelectRecordingSettingControl.AllowVideoConfig = isVideoConfigurationAllowed;
            this.SelectRecordingSettingControl.ShowProfileDetails = cameras.Count == 1;
        }

        #endregion

        #region Methods

        private void SelectCurrent()
        {
            if (this.Profiles == null)
            {
                return;
            }

            RecordActionDO action;

            foreach (var profile in this.Profiles)
            {
                // Each iteration reads Setting again, which builds a new rule from the control's
                // selected profile.
                action = (RecordActionDO)this.Setting.Actions[0];
                // Profiles are matched by QualityLevel, and the first match wins. If nothing
                // matches, the combo box selection is left as it is.
                if (profile.QualityLevel == action.CameraStreamConfiguration.QualityLevel)
                {
                    this.SelectRecordingSettingControl.ComboBoxProfiles.SelectedItem = profile;
                    break;
                }
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - OK clicked");

            if (DataBindingHelper.ValidateAndUpdate(this))
            {
                // The warning is shown only when the operator may configure video. If the warning
                // is declined, the dialog stays open.
                if (!this.SelectRecordingSettingControl.AllowVideoConfig || this.SelectRecordingSettingControl.WarnIfChangeMpeg4Profile())
                {
                    (this.Setting.Actions[0] as RecordActionDO).CameraStreamConfiguration = this.SelectRecordingSettingControl.SelectedProfile;
                    (this.Setting.Actions[0] as RecordActionDO).PreBuffer = this.SelectRecordingSettingControl.PreBuffer;
                    (this.Setting.Actions[0] as RecordActionDO).PostBuffer = this.SelectRecordingSettingControl.PostBuffer;

                    // This is set only after validation passes and the warning, if shown, has been
                    // accepted.
                    this.DialogResult = true;
                }
            }
        }

        private void SelectManualDialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
