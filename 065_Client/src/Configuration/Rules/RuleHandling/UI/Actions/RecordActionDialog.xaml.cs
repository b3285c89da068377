/*
 * Backs a WPF dialog that edits a rule's record action: the user picks a camera, a stream quality
 * profile, pre-buffer and post-buffer times, and an optional event category. Each assignment
 * through RecordAction or Action runs Init. Init copies the buffers into
 * SelectRecordingSettingControl, rebuilds the profile list for CameraList's current camera and
 * starts an asynchronous event category refresh. A camera selection change runs the same stream
 * and category refresh. On OK, a new RecordActionModel is built from the control's current
 * choices, keeps the Id and Version of the action being edited, and is assigned to Action before
 * DialogResult is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.Controls.EventCategorySetting;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Cameras.Record.Process.Storage;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public partial class RecordActionDialog : ActionDialog
    {
        /// <summary>
        /// Used only when the edited action belongs to a different camera than the selected one;
        /// GetProfileByQualityLevel falls back to the first profile if the camera has no stream at
        /// this level.
        /// </summary>
        private const QualityLevel DefaultVideoQualityLevel = QualityLevel.Full;
        public static readonly DependencyProperty RecordActionProperty =
            DependencyProperty.Register(nameof(RecordAction), typeof(RecordActionModel), typeof(RecordActionDialog));

        /// <summary>
        /// The current item of this view is the camera that every stream and event category lookup
        /// in this dialog works on; ActionDialog_Loaded filters it to cameras the user has access
        /// to.
        /// </summary>
        public static readonly DependencyProperty CameraListProperty =
            DependencyProperty.Register(nameof(CameraList), typeof(ListCollectionView), typeof(RecordActionDialog));

        public static readonly DependencyProperty SelectedConfigurationProperty =
            DependencyProperty.Register(nameof(SelectedConfiguration), typeof(RecordActionModel), typeof(RecordActionDialog));

        /// <summary>
        /// Used only to ask whether the current camera resolves to a recorder device, which gets no
        /// event category settings.
        /// </summary>
        private readonly ICameraRecordingStorageService cameraRecordingStorageService;

        /// <summary>
        /// Holds a single slot, so overlapping category refreshes from Init and from selection
        /// changes run one after another instead of interleaving their SetConfiguration and
        /// visibility changes.
        /// </summary>
        private readonly SemaphoreSlim initializationSemaphore = new SemaphoreSlim(1, 1);
        public RecordActionDialog(EventCategorySettingViewModel eventCategorySettingViewModel, ICameraRecordingStorageService cameraRecordingStorageService)
        {
            // Both fields are set before InitializeComponent, so they are already assigned while
            // the XAML content is created.
            EventCategorySettingViewModel = eventCategorySettingViewModel;
            this.cameraRecordingStorageService = cameraRecordingStorageService;
            InitializeComponent();
        }

        /// <summary>
        /// Read only in SetDefaultCamera on load; null, or an Id that is not in the filtered camera
        /// list, leaves the current camera as it is.
        /// </summary>
        public int? DefaultCameraId { get; set; }

        public override ActionModel Action
        {
            get => RecordAction;
            // A value that is not a RecordActionModel becomes null through the cast, and the
            // RecordAction setter still runs Init with it.
            set => RecordAction = value as RecordActionModel;
        }

        public RecordActionModel RecordAction
        {
            get => (RecordActionModel)GetValue(RecordActionProperty);
            set
            {
                SetValue(RecordActionProperty, value);
                // Every assignment runs Init. This includes the final Action assignment in
                // ExecuteOk, so buffers, streams and event categories are rebuilt from the new value.
                Init();
            }
        }

        public ListCollectionView CameraList
        {
            get => (ListCollectionView)GetValue(CameraListProperty);
            set => SetValue(CameraListProperty, value);
        }

        public RecordActionModel SelectedConfiguration
        {
            get => (RecordActionModel)GetValue(SelectedConfigurationProperty);
            set => SetValue(SelectedConfigurationProperty, value);
        }

        /// <summary>
        /// Holds stream configurations for all cameras; SetMatchingStreams filters them by camera,
        /// and when the collection is null or empty it leaves the profiles untouched.
        /// </summary>
        public ObservableCollection<StreamConfigurationModel> AllCameraStreamConfigurations { get; set; }

        public EventCategorySettingViewModel EventCategorySettingViewModel { get; }

        #region Commands

        //Event handler for the OK button
        private void ExecuteOk(object sender, RoutedEventArgs e)
        {
            if (Action == null)
            {
                // Gives Action a value so that Action.Id can be read below. The value is stored
                // directly, so Init does not run and the controls keep their selections.
                SetValue(RecordActionProperty, new RecordActionModel(null, null, ServerId.Empty));
            }
            // CanExecuteCameraSelected reports the command as executable only when both a camera
            // and a profile are selected, and the cast and the SelectedProfile reads here rely on
            // that.
            var camera = (CameraModel)ComboBoxCameras.SelectedItem;
            var selectedConfiguration = StreamConfigurationModel.FindConfiguration(AllCameraStreamConfigurations, camera.Id, SelectRecordingSettingControl.SelectedProfile.QualityLevel);
            // If the user declines the MPEG-4 profile warning, the method returns without setting
            // DialogResult, so the dialog stays open.
            if (!SelectRecordingSettingControl.WarnIfChangeMpeg4Profile())
            {
                return;
            }
            
            // For an MPEG-4 configuration, takes Id and Version from every MPEG-4 profile of the
            // same camera that already has an Id; when several match, the last one in Profiles
            // wins.
            if (selectedConfiguration.VideoEncoding.Value == VideoEncodingDto.Mpeg4)
            {
                foreach (var profile in SelectRecordingSettingControl.Profiles)
                {
                    if (selectedConfiguration.VideoEncoding.Value == VideoEncodingDto.Mpeg4)
                    {
                        if (profile.VideoEncoding.Value == VideoEncodingDto.Mpeg4)
                        {
                            if (profile.Id != null && (profile.CameraId == selectedConfiguration.CameraId))
                            {
                                selectedConfiguration.Id = profile.Id;
                                selectedConfiguration.Version = profile.Version;
                            }
                        }
                    }
                }
            }
            
            // Built as a new object rather than by changing Action; EventCategoryId stays null
            // when no category is selected.
            var recordAction = new RecordActionModel(null, null, ServerId.Empty)
            {
                PreBuffer = SelectRecordingSettingControl.PreBuffer,
                PostBuffer = SelectRecordingSettingControl.PostBuffer,
                CameraId = SelectRecordingSettingControl.SelectedProfile.CameraId,
                CameraName = SelectRecordingSettingControl.SelectedProfile.CameraName,
                QualityLevel = SelectRecordingSettingControl.SelectedProfile.QualityLevel,
                EventCategoryId = EventCategorySettingViewModel.SelectedEventCategory?.EventCategoryId
            };

            // Carrying over Id and Version makes the result stand for the same action rather than
            // a new one.
            if (Action.Id != null)
            {
                recordAction.Id = Action.Id;
                recordAction.Version = Action.Version;
            }

            Action = recordAction;
            Log.Info("ControlEvent - Button OK clicked");

            DialogResult = true;
        }

        //Check if a camera is sellected from the comboBox
        private void CanExecuteCameraSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking the query as handled stops it from routing further up the element tree.
            e.CanExecute = ComboBoxCameras.SelectedItem != null && SelectRecordingSettingControl.SelectedProfile != null;
            e.Handled = true;
        }

        private void ComboBoxCamerasSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Log.Info("ControlEvent - ComboBoxCameras selection changed");
            // Streams are rebuilt first, then the category settings are cleared and hidden, and
            // only the asynchronous refresh may show them again for the new camera.
            SetMatchingStreams();
            HideEventCategorySettings();
            SetMatchingEventCategoriesAsync().CrashOnFaulted();
        }

        #endregion

        /// <summary>
        /// Enumerating CameraList yields only items that pass its filter, so a default camera the
        /// user cannot access is never selected.
        /// </summary>
        private void SetDefaultCamera()
        {
            if (this.DefaultCameraId.HasValue)
            {
                var defaultCamera = this.CameraList.Cast<CameraModel>().FirstOrDefault(camera => camera.Id == this.DefaultCameraId);
                if (defaultCamera != null)
                {
                    this.CameraList.MoveCurrentTo(defaultCamera);
                }
            }
        }

        private void Init()
        {
            // Copies the buffers here as well, because SetMatchingStreams returns before its own
            // copy when there are no configurations or no current camera.
            if (Action is RecordActionModel recordingAction)
            {
                SelectRecordingSettingControl.PreBuffer = recordingAction.PreBuffer;
                SelectRecordingSettingControl.PostBuffer = recordingAction.PostBuffer;
            }

            SetMatchingStreams();
            HideEventCategorySettings();
            SetMatchingEventCategoriesAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Clears the previous camera's categories so none of them show while the refresh is
        /// waiting, or when the refresh returns early.
        /// </summary>
        private void HideEventCategorySettings()
        {
            EventCategorySettingViewModel.SetConfiguration(new List<ServerId>());
            EventCategorySettingViewModel.EventCategorySettingVisible = false;
        }

        /// <summary>
        /// Runs under initializationSemaphore; the finally block releases it on each early return
        /// too. Any exception is logged and not rethrown, so the fire-and-forget callers see no
        /// fault.
        /// </summary>
        private async Task SetMatchingEventCategoriesAsync()
        {
            try
            {
                await initializationSemaphore.WaitAsync();
                try
                {
                    if (CameraList.CurrentItem == null)
                    {
                        return;
                    }

                    var currentCamera = (CameraModel)CameraList.CurrentItem;
                    // Recorder devices skip the category settings, and these stay hidden and empty
                    // after HideEventCategorySettings.
                    if (await cameraRecordingStorageService.TryGetTelvonexRecorderAsync(currentCamera.ToCameraIdDto(), CancellationToken.None) != null)
                    {
                        return; //skip settings for recorder devices.
                    }

                    // Limits the offered categories to those of the server that hosts the current
                    // camera.
                    EventCategorySettingViewModel?.SetConfiguration([((CameraModel)CameraList.CurrentItem).ServerId]);
                    EventCategorySettingViewModel.EventCategorySettingVisible = true;

                    // Preselects the edited action's category only when that action targets the
                    // current camera; otherwise the user starts without a preselected category.
                    if (Action is RecordActionModel recordAction && HasConfigurationForSelectedCamera(recordAction))
                    {
                        EventCategorySettingViewModel.SelectCommonEventCategory([recordAction]);
                    }
                }
                finally
                {
                    initializationSemaphore.Release();
                }    
            }
            catch (Exception e)
            {
                Log.Error("Failed to set matching event categories: ", e);
            }
        }

        /// <summary>
        /// Picks the profile to preselect in this order: the edited action's quality level if the
        /// action targets this camera, DefaultVideoQualityLevel if it targets another camera,
        /// otherwise the first profile. The first profile is also the fallback when the chosen
        /// level has no match.
        /// </summary>
        private void SetMatchingStreams()
        {
            if (AllCameraStreamConfigurations == null || AllCameraStreamConfigurations.Count == 0 || CameraList.CurrentItem == null)
            {
                return;
            }
            var recordAction = Action as RecordActionModel;
            var cameraId = ((CameraModel)CameraList.CurrentItem).Id!.Value;

            // Keeps one configuration per quality level; for example, streams Full, Full, Low for
            // the current camera give two profiles, Full and Low.
            var profiles = AllCameraStreamConfigurations
                .Where(stream => stream.CameraId == cameraId)
                .Distinct((x, y) => x.QualityLevel == y.QualityLevel);
            SelectRecordingSettingControl.Profiles = new ConcurrentObservableCollection<StreamConfigurationModel>(profiles);
            // InitialList refers to the same collection instance as Profiles.
            SelectRecordingSettingControl.InitialList = SelectRecordingSettingControl.Profiles;

            SelectCurrentStream(recordAction);

            if (recordAction != null && !HasConfigurationForSelectedCamera(recordAction))
            {
                SelectRecordingSettingControl.SelectedProfile = GetProfileByQualityLevel(DefaultVideoQualityLevel);
            }

            if (SelectRecordingSettingControl.SelectedProfile == null)
            {
                SelectRecordingSettingControl.SelectedProfile = SelectRecordingSettingControl.Profiles[0];
            }

            if (Action != null && recordAction != null)
            {
                // The buffers are written again after the profile has been chosen, on top of the
                // copy made in Init.
                SelectRecordingSettingControl.PreBuffer = recordAction.PreBuffer;
                SelectRecordingSettingControl.PostBuffer = recordAction.PostBuffer;
            }
        }

        /// <summary>
        /// Returns the first profile at the given level, or else the first profile of any level;
        /// First throws when Profiles is empty.
        /// </summary>
        private StreamConfigurationModel GetProfileByQualityLevel(QualityLevel qualityLevel)
        {
            var profiles = SelectRecordingSettingControl.Profiles;
            return profiles.FirstOrDefault(profile => profile.QualityLevel == qualityLevel) ??
                   profiles.First();
        }

        /// <summary>
        /// Needs a non-null CameraList.CurrentItem, which each calling path checks first; an action
        /// with no CameraId never matches.
        /// </summary>
        private bool HasConfigurationForSelectedCamera(RecordActionModel action)
        {
            return action.CameraId.HasValue && action.CameraId == ((CameraModel)CameraList.CurrentItem).Id;
        }

        /// <summary>
        /// Sets SelectedProfile to null when the camera has no profile at the action's level, and
        /// SetMatchingStreams then falls back to the first profile.
        /// </summary>
        private void SelectCurrentStream(RecordActionModel action)
        {
            if (action != null && HasConfigurationForSelectedCamera(action))
            {
                SelectRecordingSettingControl.SelectedProfile =
                    SelectRecordingSettingControl.Profiles.FirstOrDefault(configuration =>
                        configuration.QualityLevel == action.QualityLevel);
            }
        }
        private void ActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies the access filter before SetDefaultCamera, so the default camera is looked
            // up among accessible cameras only.
            WindowHelper.SetupResizing(this);
            CameraList.Filter = delegate (object o) { return o is CameraModel cm && cm.UserPrivileges.HasAccess; };
            this.SetDefaultCamera();
        }
    }
}
