/*
 * Edits the object-in-area recording settings of a rule (prebuffer, postbuffer, trigger period,
 * alarm flag, profile, schedule and event category) and reports through HasChanged whether they
 * differ from a saved snapshot. SetConfiguration passes the cameras and schedules to the child
 * view models, then SetConfigurationInternal derives shared values from the rule models of the
 * configured cameras and takes the snapshot. Changes to the tracked values, whether in this class
 * or in the children, go to UpdatePropertyChanged, which recomputes HasChanged against that
 * snapshot. Enabling the rule can start an asynchronous set-up of the cameras, and a message box
 * reports a failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using CA.Core;
using CA.Core.FeatureToggling;
using CA.Core.Properties;
using Client.Common.UI.Controls;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.EventCategorySetting;
using Client.Configuration.Rules.Controls.ObjectInAreaSettings;
using Client.Configuration.Rules.Controls.ScheduleSetting;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.EventCategories;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Schedules.Models;
using Client.Properties;

namespace Client.Configuration.Rules.Controls.RecordingSettings.ObjectInAreaRecordSettings
{
    public class ObjectInAreaRecordingSettingsViewModel : RecordingSettingsViewModelBase
    {
        private readonly IViewService viewService;

        /// <summary>
        /// Snapshot of the tracked values, written only by SetCurrentSettingsAsOriginalSettings.
        /// The schedule and event category are kept as id plus server id rather than as object
        /// references, so selecting another object with the same ids is not counted as a change.
        /// </summary>
        private bool? isRuleEnabledOriginal;
        private int? scheduleIdOriginal;
        private ServerId? scheduleServerIdOriginal;
        private string selectedProfileOriginal;
        private int? eventCategoryIdOriginal;
        private ServerId? eventCategoryServerIdOriginal;
        private int prebufferTimeOriginal;
        private int postbufferTimeOriginal;
        private int triggerPeriodTimeOriginal;
        private bool? isRaisingAlarmOriginal;
        /// <summary>
        /// The schedule and event category whose PropertyChanged this instance is subscribed to,
        /// kept so that the handler can be detached from the old selection when the selection
        /// moves.
        /// </summary>
        private ScheduleModel previousSchedule;
        private EventCategoryModel previousEventCategory;

        public ObjectInAreaRecordingSettingsViewModel(
            IViewService viewService,
            Func<RecordingMethodType, ScheduleSettingViewModel> scheduleSettingViewModelProvider,
            Func<EventCategorySettingViewModel> eventCategoryViewModelProvider,
            Func<ObjectInAreaSettingsViewModel> objectInAreaSettingsViewModelViewModelProvider,
            Func<RuleStateViewModel, ObjectInAreaRecordingSettingsViewModel, EnableObjectInAreaScenarioViewModel>
                enableObjectInAreaScenarioViewModelProvider) : base(
            RecordingMethodType.ObjectInArea)
        {
            this.viewService = viewService;
            // ShouldConfigure requires IsConfigurable == true, so until something sets it to true,
            // enabling the rule does not start camera set-up.
            RuleStateViewModel.IsConfigurable = null;
            TriggerPeriodUpDownControlViewModel = new TriggerPeriodUpDownControlViewModel();

            // These setters already recompute HasChanged. The SetCurrentSettingsAsOriginalSettings
            // call at the end of the constructor takes these starting values as the snapshot and
            // resets HasChanged to false.
            PrebufferTime = -1;
            PostbufferTime = -1;
            TriggerPeriodUpDownControlViewModel.TriggerPeriod = -1;
            IsRaisingAlarm = null;

            RecordingMethodTitleEnableViewModel.Title = Resources.ObjectInArea;

            EnableObjectInAreaScenarioViewModel = enableObjectInAreaScenarioViewModelProvider(RuleStateViewModel, this);
            ScheduleSettingViewModel = scheduleSettingViewModelProvider(RecordingMethodType);
            ObjectInAreaSettingsViewModel = objectInAreaSettingsViewModelViewModelProvider();
            // Must run after ScheduleSettingViewModel is assigned, because it attaches to the
            // schedule that is selected at creation. The same holds for the event category two
            // lines below.
            ListenSelectedScheduleChanged();
            EventCategorySettingViewModel = eventCategoryViewModelProvider();
            ListenSelectedEventCategoryChanged();

            // Subscriptions are made only after all child view models exist, so the handlers never
            // see an unassigned child.
            RuleStateViewModel.PropertyChanged += RuleStateViewModelOnPropertyChanged;
            ScheduleSettingViewModel.PropertyChanged += ScheduleSettingViewModelOnPropertyChanged;
            EventCategorySettingViewModel.PropertyChanged += EventCategorySettingViewModelPropertyChanged;
            PropertyChanged += OnPropertyChanged;
            TriggerPeriodUpDownControlViewModel.PropertyChanged += TriggerPeriodUpDownControlViewModelOnPropertyChanged;

            SetCurrentSettingsAsOriginalSettings();
        }

        public ScheduleSettingViewModel ScheduleSettingViewModel { get; }

        public EnableObjectInAreaScenarioViewModel EnableObjectInAreaScenarioViewModel { get; }

        public TriggerPeriodUpDownControlViewModel TriggerPeriodUpDownControlViewModel { get; }
        public EventCategorySettingViewModel EventCategorySettingViewModel { get; }
        public ObjectInAreaSettingsViewModel ObjectInAreaSettingsViewModel { get; }

        /// <summary>
        /// Each setter stores the value and then recomputes HasChanged. PostbufferTime and
        /// IsRaisingAlarm follow the same pattern.
        /// </summary>
        public int PrebufferTime
        {
            get => Get<int>();
            set
            {
                Set(value);
                UpdatePropertyChanged();
            }
        }

        public int PostbufferTime
        {
            get => Get<int>();
            set
            {
                Set(value);
                UpdatePropertyChanged();
            }
        }

        public bool? IsRaisingAlarm
        {
            get => Get<bool?>();
            set
            {
                Set(value);
                UpdatePropertyChanged();
            }
        }

        /// <summary>
        /// Set only through UpdatePropertyChanged and the snapshot. Its own PropertyChanged name
        /// matches nothing in OnPropertyChanged, so raising it does not start another evaluation.
        /// </summary>
        public bool HasChanged
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// The getter reads from the object-in-area child. The setter writes to both the base and
        /// the child so the two stay in step.
        /// </summary>
        protected override CameraRecordModel SelectedCamera
        {
            get => ObjectInAreaSettingsViewModel.SelectedCamera;
            set
            {
                base.SelectedCamera = value;
                ObjectInAreaSettingsViewModel.SelectedCamera = value;
            }
        }

        /// <summary>
        /// Order matters here. The scenario view model must receive the cameras before
        /// ConfiguredCameras is read, and schedules must be populated before
        /// SetConfigurationInternal reads ScheduleSettingViewModel.Schedules. The child's async
        /// load is started without awaiting, and CrashOnFaulted handles its failure.
        /// </summary>
        public override void SetConfiguration(
            IReadOnlyList<CameraRecordModel> cameraModels,
            IReadOnlyList<ScheduleModel> schedules)
        {
            base.SetConfiguration(cameraModels, schedules);
            ObjectInAreaSettingsViewModel.SetConfigurationAsync().CrashOnFaulted();
            EnableObjectInAreaScenarioViewModel.SetConfiguration(cameraModels, false);
            // Only cameras whose storage is not a Telvonex recorder contribute their server id.
            // For example, with camera A on a Telvonex recorder and camera B elsewhere, only B's
            // server id is passed.
            EventCategorySettingViewModel.SetConfiguration(cameraModels
                .Where(c => !c.RecordingInformation.IsStorageTelvonexRecorder).Select(c => c.ServerId).ToList());
            var configurableCameraModels = EnableObjectInAreaScenarioViewModel.ConfiguredCameras;
            ScheduleSettingViewModel.PopulateSchedules(schedules);
            SetConfigurationInternal(configurableCameraModels);
        }

        /// <summary>
        /// Calls base.SetConfiguration again with only the configured cameras, so the base works
        /// with that subset. It then loads shared values from their rules and takes a new snapshot,
        /// which leaves HasChanged false afterwards.
        /// </summary>
        public void SetConfigurationInternal(
            IReadOnlyList<CameraRecordModel> configuredCameraModels)
        {
            base.SetConfiguration(configuredCameraModels, ScheduleSettingViewModel.Schedules);
            var recordingInformation = configuredCameraModels.Select(c => c.RecordingInformation);
            var ruleModels =
                RecordingMethodHelper.GetRuleModels(recordingInformation, RecordingMethodType).ToList();

            // Produces one entry per rule model: the rule's first RecordActionModel, or null if
            // the rule is null, has no actions, or has no record action. The nulls stay in the
            // list and are passed to the helpers as they are.
            var recordActions = ruleModels
                .Select(r => r?.Actions?.FirstOrDefault(action => action is RecordActionModel) as RecordActionModel)
                .ToList();
            PrebufferTime = RecordingMethodHelper.GetCommonPrebufferTime(recordActions);
            PostbufferTime = RecordingMethodHelper.GetCommonPostbufferTime(recordActions);
            TriggerPeriodUpDownControlViewModel.TriggerPeriod =
                RecordingMethodHelper.GetCommonTriggerPeriodTime<ObjectInAreaTriggerModel>(ruleModels);
            IsRaisingAlarm = RecordingMethodHelper.GetCommonIsRaisingAlarm(ruleModels);
            EventCategorySettingViewModel.SelectCommonEventCategory(recordActions);
            ScheduleSettingViewModel.SelectedSchedule = ScheduleSettingViewModel.GetCommonSchedule(ruleModels);

            // Taken after every value has been loaded, so the loaded state counts as unchanged.
            SetCurrentSettingsAsOriginalSettings();
        }

        /// <summary>
        /// Because of short-circuiting, the trigger period is validated only if the base validation
        /// passes.
        /// </summary>
        protected override bool OnValidate()
        {
            return base.OnValidate()
                   && TriggerPeriodUpDownControlViewModel.Validate();
        }

        /// <summary>
        /// Uses only the cameras the scenario view model reports as configured, not every camera
        /// passed to SetConfiguration.
        /// </summary>
        protected override bool? GetCommonIsEnabled()
        {
            var ruleModels = RecordingMethodHelper.GetRuleModels(
                EnableObjectInAreaScenarioViewModel.ConfiguredCameras.Select(c => c.RecordingInformation),
                RecordingMethodType).ToList();

            return RecordingMethodHelper.GetCommonIsEnabled(ruleModels, RecordingMethodType);
        }

        private void SetCurrentSettingsAsOriginalSettings()
        {
            isRuleEnabledOriginal = RuleStateViewModel.IsRuleEnabled;
            selectedProfileOriginal = SelectedProfile;
            prebufferTimeOriginal = PrebufferTime;
            postbufferTimeOriginal = PostbufferTime;
            isRaisingAlarmOriginal = IsRaisingAlarm;
            scheduleIdOriginal = ScheduleSettingViewModel.SelectedSchedule?.Id;
            scheduleServerIdOriginal = ScheduleSettingViewModel.SelectedSchedule?.ServerId;
            triggerPeriodTimeOriginal = TriggerPeriodUpDownControlViewModel.TriggerPeriod;
            eventCategoryIdOriginal = EventCategorySettingViewModel.SelectedEventCategory?.Id;
            eventCategoryServerIdOriginal = EventCategorySettingViewModel.SelectedEventCategory?.ServerId;
            HasChanged = false;
        }

        /// <summary>
        /// Reacts only to IsRuleEnabled. Set-up is started without awaiting, so HasChanged is
        /// recomputed at once and does not wait for it to finish.
        /// </summary>
        private void RuleStateViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RuleStateViewModel.IsRuleEnabled))
            {
                if (ShouldConfigure())
                {
                    AddObjectInAreaAsync(EnableObjectInAreaScenarioViewModel.ConfigurableCameras).CrashOnFaulted();
                }

                UpdatePropertyChanged();
            }
        }

        /// <summary>
        /// Null counts as not true in each comparison, so an unknown enabled or configurable state
        /// never starts set-up, and neither does a scenario that is still loading.
        /// </summary>
        private bool ShouldConfigure()
        {
            return RuleStateViewModel.IsRuleEnabled == true && RuleStateViewModel.IsConfigurable == true &&
                   EnableObjectInAreaScenarioViewModel.IsLoading == false;
        }

        /// <summary>
        /// On success, reloads the object-in-area child without awaiting and logs the result. On
        /// failure, formats the returned error text into the message box. IsRuleEnabled is left as
        /// it is in both cases.
        /// </summary>
        private async Task AddObjectInAreaAsync(IReadOnlyList<CameraRecordModel> camerasToConfigure)
        {
            var (success, errorMessage) = await EnableObjectInAreaScenarioViewModel.AddObjectInAreaAsync(camerasToConfigure);

            if (success)
            {
                ObjectInAreaSettingsViewModel.SetConfigurationAsync().CrashOnFaulted();
                Log.Info("Object in area detection successfully configured");
            }
            else
            {
                viewService.ShowMessageBox(
                    Resources.EnableObjectInAreaScenarioFail.FormatUI(errorMessage),
                    Resources.EnableObjectInAreaScenarioTitle,
                    MessageBoxButton.OK, MessageBoxImage.None);
            }
        }

        private void ScheduleSettingViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScheduleSettingViewModel.SelectedSchedule))
            {
                ListenSelectedScheduleChanged();
            }
        }

        /// <summary>
        /// Detaches from the old schedule and attaches to the new one. With a null selection
        /// nothing is attached and previousSchedule becomes null. HasChanged is recomputed because
        /// the new selection may differ from the snapshot.
        /// </summary>
        private void ListenSelectedScheduleChanged()
        {
            if (previousSchedule != null)
            {
                previousSchedule.PropertyChanged -= SelectedScheduleOnPropertyChanged;
            }

            var schedule = ScheduleSettingViewModel.SelectedSchedule;
            if (schedule != null)
            {
                schedule.PropertyChanged += SelectedScheduleOnPropertyChanged;
            }

            previousSchedule = schedule;

            UpdatePropertyChanged();
        }

        /// <summary>
        /// Only Id and ServerId are compared against the snapshot, so other property changes on the
        /// schedule are ignored.
        /// </summary>
        private void SelectedScheduleOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScheduleModel.Id) || e.PropertyName == nameof(ScheduleModel.ServerId))
            {
                UpdatePropertyChanged();
            }
        }

        private void TriggerPeriodUpDownControlViewModelOnPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TriggerPeriodUpDownControlViewModel.TriggerPeriod))
            {
                UpdatePropertyChanged();
            }
        }

        private void EventCategorySettingViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EventCategorySettingViewModel.SelectedEventCategory))
            {
                ListenSelectedEventCategoryChanged();
            }
        }

        /// <summary>
        /// Applies the same detach, attach and remember steps as ListenSelectedScheduleChanged,
        /// this time to the selected event category.
        /// </summary>
        private void ListenSelectedEventCategoryChanged()
        {
            if (previousEventCategory !=
                null)
            {
                previousEventCategory.PropertyChanged -= SelectedEventCategoryPropertyChanged;
            }

            var eventCategory = EventCategorySettingViewModel.SelectedEventCategory;
            if (eventCategory != null)
            {
                eventCategory.PropertyChanged += SelectedEventCategoryPropertyChanged;
            }

            previousEventCategory = eventCategory;

            UpdatePropertyChanged();
        }

        private void SelectedEventCategoryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EventCategoryModel.Id) ||
                e.PropertyName == nameof(EventCategoryModel.ServerId))
            {
                UpdatePropertyChanged();
            }
        }

        /// <summary>
        /// Handles a null or empty property name, which means all properties changed, and
        /// SelectedProfile, which has no setter here that recomputes HasChanged.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == nameof(SelectedProfile))
            {
                UpdatePropertyChanged();
            }
        }

        private void UpdatePropertyChanged()
        {
            HasChanged = EvaluateHasChanged();
        }

        private bool EvaluateHasChanged()
        {
            // When the development feature is off, HasChanged stays false whatever is edited.
            if (DevelopmentFeatures.EnableObjectInAreaDetection == false)
            {
                return false;
            }

            // Compares the current values with the snapshot rather than keeping a dirty flag. For
            // example, if the snapshot prebuffer is 5, setting 10 makes HasChanged true, and
            // setting 5 again makes it false.
            return isRuleEnabledOriginal != RuleStateViewModel.IsRuleEnabled ||
                   selectedProfileOriginal != SelectedProfile ||
                   prebufferTimeOriginal != PrebufferTime ||
                   postbufferTimeOriginal !=
                   PostbufferTime ||
                   isRaisingAlarmOriginal != IsRaisingAlarm ||
                   triggerPeriodTimeOriginal != TriggerPeriodUpDownControlViewModel.TriggerPeriod ||
                   HasSelectedScheduleChanged() || HasSelectedEventCategoryChanged();
        }

        /// <summary>
        /// Compares the ids first (two nulls count as equal), then the server ids. The server-id
        /// branch returns true when only one side has a value or both have different values. For
        /// example, an original null against a new value gives true.
        /// </summary>
        private bool HasSelectedScheduleChanged()
        {
            if (scheduleIdOriginal != ScheduleSettingViewModel.SelectedSchedule?.Id)
            {
                return true;
            }

            var scheduleServerId = ScheduleSettingViewModel.SelectedSchedule?.ServerId;
            if (scheduleServerIdOriginal != scheduleServerId)
            {
                return scheduleServerIdOriginal.HasValue != scheduleServerId.HasValue || (scheduleServerIdOriginal.HasValue && scheduleServerIdOriginal.Value != scheduleServerId.Value);
            }

            return false;
        }

        /// <summary>
        /// Applies the same id and server-id comparison as HasSelectedScheduleChanged, this time to
        /// the selected event category.
        /// </summary>
        private bool HasSelectedEventCategoryChanged()
        {
            if (eventCategoryIdOriginal != EventCategorySettingViewModel.SelectedEventCategory?.Id)
            {
                return true;
            }

            var eventCategoryServerId = EventCategorySettingViewModel.SelectedEventCategory?.ServerId;
            if (eventCategoryServerIdOriginal != eventCategoryServerId)
            {
                return eventCategoryServerIdOriginal.HasValue != eventCategoryServerId.HasValue || (eventCategoryServerIdOriginal.HasValue && eventCategoryServerIdOriginal.Value != eventCategoryServerId.Value);
            }

            return false;
        }
    }
}
