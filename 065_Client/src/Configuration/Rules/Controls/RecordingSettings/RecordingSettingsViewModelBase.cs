using Telvonex.UI.Mvvm;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.StreamProfile;
using Client.Configuration.Schedules.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Client.Configuration.Rules.Controls.RecordingSettings
{
    /// <summary>
    /// Holds the selected cameras and the stream profile choice for one recording method, and
    /// forwards profile changes from its own StreamProfileViewModel.
    /// </summary>
    public abstract class RecordingSettingsViewModelBase : ViewModelBase
    {
        #region Event Handlers and Delegates

        /// <summary>
        /// Occurs when the selected profile is updated.
        /// </summary>
        public event EventHandler SelectedProfileUpdated;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the stream profile view model.
        /// </summary>
        /// <value>
        /// The stream profile view model.
        /// </value>
        public StreamProfileViewModel StreamProfileViewModel { get; }

        /// <summary>
        /// Gets the recording method title enable view model.
        /// </summary>
        /// <value>
        /// The recording method title enable view model.
        /// </value>
        public RecordingMethodTitleEnableViewModel RecordingMethodTitleEnableViewModel { get; }

        /// <summary>
        /// Gets the state of the rule.
        /// </summary>
        /// <value>
        /// The state of the rule.
        /// </value>
        public RuleStateViewModel RuleStateViewModel { get; } = new RuleStateViewModel();

        /// <summary>
        /// Gets or sets a value indicating whether the advanced settings are visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the advanced settings are visible; otherwise, <c>false</c>.
        /// </value>
        public bool ShowAdvancedSettings
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this rule has any advanced settings at all.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this rule has advanced settings; otherwise, <c>false</c>.
        /// </value>
        public bool HasAdvancedSettings
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the selected profile.
        /// </summary>
        /// <value>
        /// The selected profile.
        /// </value>
        public string SelectedProfile => StreamProfileViewModel.SelectedProfile;

        /// <summary>
        /// Gets or sets the selected cameras.
        /// </summary>
        /// <value>
        /// The selected cameras.
        /// </value>
        public IReadOnlyList<CameraRecordModel> SelectedCameras
        {
            get => Get<IReadOnlyList<CameraRecordModel>>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the recording method type.
        /// </summary>
        /// <value>
        /// The recording method type.
        /// </value>
        protected RecordingMethodType RecordingMethodType { get; }

        /// <summary>
        /// Gets or sets the selected camera.
        /// </summary>
        /// <value>
        /// The selected camera.
        /// </value>
        protected virtual CameraRecordModel SelectedCamera
        {
            get => Get<CameraRecordModel>();
            set => Set(value);
        }

        #endregion

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingSettingsViewModelBase"/> class.
        /// </summary>
        /// <param name="recordingMethodType">The recording method type.</param>
        protected RecordingSettingsViewModelBase(RecordingMethodType recordingMethodType)
        {
            RecordingMethodType = recordingMethodType;

            StreamProfileViewModel = new StreamProfileViewModel();
            // This handler is the only place SelectedProfile and SelectedProfileUpdated are
            // raised, since SelectedProfile has no backing value of its own.
            StreamProfileViewModel.PropertyChanged += StreamProfileViewModel_PropertyChanged;

            // The property initializer has already run here, so RuleStateViewModel is not null and
            // this instance shares that same rule state.
            RecordingMethodTitleEnableViewModel = new RecordingMethodTitleEnableViewModel(RuleStateViewModel);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the configuration.
        /// </summary>
        /// <param name="cameraModels">The cameras.</param>
        /// <param name="schedules">The schedules.</param>
        public virtual void SetConfiguration(
            IReadOnlyList<CameraRecordModel> cameraModels,
            IReadOnlyList<ScheduleModel> schedules)
        {
            SelectedCameras = cameraModels;
            // SelectedCamera is set only when exactly one camera is chosen; with zero or several
            // cameras it is null.
            SelectedCamera = cameraModels.Count == 1 ? cameraModels[0] : null;

            // The profile view model is configured last, so any SelectedProfile change it raises
            // arrives after both camera selections are stored.
            StreamProfileViewModel.SetConfiguration(cameraModels, RecordingMethodType);
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Gets the common is enabled for the recording settings view model.
        /// </summary>
        /// <returns>The common is enabled for the selected cameras.</returns>
        protected virtual bool? GetCommonIsEnabled()
        {
            // Needs SetConfiguration to have stored SelectedCameras first; before that the list is
            // null and Select throws.
            var cameraRecordingInformations = SelectedCameras.Select(c => c.RecordingInformation);
            var ruleModels = RecordingMethodHelper
                .GetRuleModels(cameraRecordingInformations, RecordingMethodType)
                .ToList();

            var commonEnabled = RecordingMethodHelper.GetCommonIsEnabled(ruleModels, RecordingMethodType);
            
            return commonEnabled;
        }

        #endregion

        #region Event Handler Methods

        private void StreamProfileViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(StreamProfileViewModel.SelectedProfile))
            {
                // Bindings to the forwarded SelectedProfile refresh only through this
                // notification, which goes out before the event so handlers read the new value.
                OnPropertyChanged(nameof(SelectedProfile));
                SelectedProfileUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
