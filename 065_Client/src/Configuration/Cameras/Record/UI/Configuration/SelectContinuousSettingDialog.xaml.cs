/*
 * Edits a continuous recording rule: which stream profile its record action uses and which
 * schedule the rule follows. The caller sets Setting and Profiles first and then calls
 * SetCameraProperties. That call configures the embedded recording control from the first camera,
 * preselects the current profile and schedule, and ends the initializing phase. After that, any
 * change reported to OnPropertyChanged marks the rule as enabled. OK validates the bindings and
 * schedule, optionally asks about a profile change, writes the profile and schedule into the rule
 * and closes the dialog with a true result.
 */
namespace Client.Configuration.Cameras.Record.UI.Configuration
{
    #region using

    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    using Telvonex.Core.Logging;

    using Client.Common.Cameras.Data;
    using Client.Common.UI.UIHelpers;
    using Client.Configuration.Cameras.Record.Data;
    using Client.Configuration.Rules.RuleHandling.Data;
    using Client.Configuration.Rules.Scheduling.UI;

    #endregion

    /// <summary>
    /// Selects the recording setting for continuous rules. The rule is edited for source "Continuously", target "Selected cameras",
    /// and action "Record video on ... with the ... profile".
    /// </summary>
    public partial class SelectContinuousSettingDialog
    {
        #region Static Fields

        /// <summary>
        /// The info text dependency property.
        /// </summary>
        public static readonly DependencyProperty InfoTextProperty =
            DependencyProperty.Register("InfoText", typeof(string), typeof(SelectContinuousSettingDialog));

        /// <summary>
        /// The setting dependency property.
        /// </summary>
        public static readonly DependencyProperty SettingProperty =
            DependencyProperty.Register("Setting", typeof(RuleDO), typeof(SelectContinuousSettingDialog));

        private static readonly DependencyProperty SelectedServerIdProperty =
            DependencyProperty.Register("SelectedServerId", typeof(Telvonex.ClientCommunication.Servers.ServerId), typeof(SelectContinuousSettingDialog));

        #endregion

        #region Fields

        /// <summary>
        /// Stays true until SetCameraProperties has done its preselection, so OnPropertyChanged
        /// ignores the changes that preselection causes and does not enable the rule.
        /// </summary>
        private bool initializing = true;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectContinuousSettingDialog"/> class.
        /// </summary>
        public SelectContinuousSettingDialog()
        {
            this.InitializeComponent();
        }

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
        /// Gets or sets the selected server id.
        /// </summary>
        public Telvonex.ClientCommunication.Servers.ServerId SelectedServerId
        {
            get
            {
                return (Telvonex.ClientCommunication.Servers.ServerId)this.GetValue(SelectedServerIdProperty);
            }

            set
            {
                this.SetValue(SelectedServerIdProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the setting.
        /// </summary>
        public RuleDO Setting
        {
            get
            {
                return (RuleDO)this.GetValue(SettingProperty);
            }

            set
            {
                this.SetValue(SettingProperty, value);
            }
        }

        /// <summary>
        /// Gets the record action.
        /// </summary>
        public Client.Configuration.Rules.RuleHandling.Data.Actions.RecordActionDO RecordAction
        {
            // Needs Setting to be non-null with at least one action; the as-cast gives null when
            // the first action is not a RecordActionDO.
            get { return this.Setting.Actions[0] as Client.Configuration.Rules.RuleHandling.Data.Actions.RecordActionDO; }
        }

        /// <summary>
        /// Gets or sets the profiles.
        /// </summary>
        internal ObservableCollection<StreamConfigurationDO> Profiles
        {
            get
            {
                // Holds no storage of its own; both accessors read and write the child control's
                // collection, so SetCurrentItem searches whatever list that control holds.
                return this.SelectRecordingSettingControl.Profiles;
            }

            set
            {
                this.SelectRecordingSettingControl.Profiles = value;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Sets the camera properties.
        /// </summary>
        /// <param name="cameras">
        /// The cameras.
        /// </param>
        /// <param name="isVideoConfigurationAllowed">if set to <c>true</c> [is video configuration allowed].</param>
        public void SetCameraProperties(ObservableCollection<CameraDO> cameras, bool isVideoConfigurationAllowed)
        {
            // Needs a non-empty list, and only the first camera drives the control; profile
            // details are shown only when exactly one camera is passed, so with three cameras they
            // are hidden.
            this.SelectRecordingSettingControl.Camera = cameras[0];
            this.SelectRecordingSettingControl.AllowVideoConfig = isVideoConfigurationAllowed;
            this.SelectRecordingSettingControl.ShowProfileDetails = cameras.Count == 1;
            // Preselection runs only if Profiles and Setting were assigned before this call;
            // otherwise SetCurrentItem returns early and nothing is preselected.
            this.SetCurrentItem();
            this.initializing = false;
        }

        #endregion

        #region Methods

        private void SetCurrentItem()
        {
            if (this.Profiles == null)
            {
                return;
            }

            if (this.Setting == null)
            {
                return;
            }

            // Profiles are matched by QualityLevel, not by identity, and the first match wins. If
            // the action's level equals that of the second profile, the second one is selected; if
            // none matches, the combo box keeps its current item.
            foreach (var profile in this.Profiles)
            {
                if (profile.QualityLevel == this.RecordAction.CameraStreamConfiguration.QualityLevel)
                {
                    this.SelectRecordingSettingControl.ComboBoxProfiles.SelectedItem = profile;
                    break;
                }
            }

            // The schedule is selected even when no profile matched.
            this.ScheduleControl.SelectSchedule(this.Setting.Schedule);
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - ok clicked");

            // The && short-circuits, so the schedule is validated only after the bindings pass.
            if (DataBindingHelper.ValidateAndUpdate(this) && this.ScheduleControl.ValidateSelected())
            {
                // The profile-change warning is consulted only when video configuration is
                // allowed; if it returns false the dialog stays open and nothing is written to the
                // rule.
                if (!this.SelectRecordingSettingControl.AllowVideoConfig || this.SelectRecordingSettingControl.WarnIfChangeMpeg4Profile())
                {
                    // Profile and schedule reach the rule only here, after validation, so closing
                    // the dialog any other way leaves both unchanged.
                    this.RecordAction.CameraStreamConfiguration = this.SelectRecordingSettingControl.SelectedProfile;
                    this.Setting.Schedule = this.ScheduleControl.SelectedSchedule;
                    this.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Any reported change after initialization sets IsEnabled to true, so editing a rule in
        /// this dialog enables it; a null Setting is ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, System.EventArgs e)
        {
            if (this.Setting != null)
            {
                if (this.initializing == false)
                {
                    this.Setting.IsEnabled = true;
                }
            }
        }

        #endregion
    }
}
