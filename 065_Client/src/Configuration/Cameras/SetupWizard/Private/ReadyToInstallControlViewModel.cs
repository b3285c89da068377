namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;

    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;

    using Client.Common.UI.Wizard;
    using Client.Properties;

    using WindowsClientApi.Video.CameraInstallation;

    /// <summary>
    ///     Wizard page view model which displays the cameras selected to be installed
    ///     before performing the installation.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "Shouldn't dispose cancellation token source.")]
    internal class ReadyToInstallControlViewModel : WizardPageViewModelBase<SetupWizardState>
    {
        /// <summary>
        ///     The camera to install view model provider.
        /// </summary>
        private readonly Func<CameraToInstall, ICameraToInstallViewModel> cameraToInstallViewModelProvider;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ReadyToInstallControlViewModel" /> class.
        /// </summary>
        /// <param name="cameraToInstallViewModelProvider"> The camera to install view model provider. </param>
        public ReadyToInstallControlViewModel(
            Func<CameraToInstall, ICameraToInstallViewModel> cameraToInstallViewModelProvider)
        {
            this.cameraToInstallViewModelProvider = cameraToInstallViewModelProvider;
            this.CamerasToInstall = new ObservableCollection<ICameraToInstallViewModel>();
            // The default view of the collection is sorted by CameraName, so the list stays in
            // name order even when items are added in another order.
            var cview = (ListCollectionView)CollectionViewSource.GetDefaultView(this.CamerasToInstall);
            cview.SortDescriptions.Add(new SortDescription("CameraName", ListSortDirection.Ascending));
            // This is the last page of the wizard, so the next button reads Finish.
            base.NextButtonText = WizardNextButtonText.Finish;
            this.InsecureCamerasTextVisibility = Visibility.Collapsed;
        }

        /// <summary>
        ///     Gets the wizard page title.
        /// </summary>
        /// <value> The wizard page title. </value>
        public override string Title
        {
            get { return Resources.SetupWizard_ReadyToInstall; }
        }

        /// <summary>
        ///     Gets the keep for days text.
        /// </summary>
        /// <value> The keep for days text. </value>
        public string KeepForDaysText
        {
            get { return this.Get(() => this.KeepForDaysText); }

            private set { this.Set(value); }
        }

        /// <summary>
        ///     Gets the camera to install view models.
        /// </summary>
        public ObservableCollection<ICameraToInstallViewModel> CamerasToInstall { get; private set; }

        /// <summary>
        ///     Gets the recording method text.
        /// </summary>
        public string RecordingMethodText { get; private set; }

        /// <summary>
        ///     Gets The view area configuration text.
        /// </summary>
        public static string ViewAreaConfigurationText
        {
            get { return Resources.SetupWizard_ViewAreaConfigurationText; }
        }

        /// <summary>
        ///     Gets the visibility of the view area configuration text.
        /// </summary>
        public Visibility ViewAreaConfigurationTextVisibility { get; private set; }


        /// <summary>
        ///     Gets the visibility of the insecure cameras text
        /// </summary>
        public Visibility InsecureCamerasTextVisibility { get; private set; }


        /// <summary>
        ///     Applies wizard state.
        /// </summary>
        /// <param name="wizardState"> The wizard state. </param>
        /// <param name="direction"> The direction.</param>
        /// <returns> A completed task. </returns>
        public override Task ApplyWizardDataToPageAsync(SetupWizardState wizardState, WizardDirection direction)
        {
            Contract.Requires(wizardState != null, "wizardState must not be null");
            Log.Info("ControlEvent - Opening ReadyToInstall page. From direction: {0}", direction);

            // The page can be opened again when going back and forth, so the list is rebuilt from
            // the wizard state each time.
            this.CamerasToInstall.Clear();
            var sortedCameras = wizardState.CamerasToInstall.OrderBy(cam => cam.Camera.Name);
            foreach (var cameraToInstall in sortedCameras)
            {
                this.CamerasToInstall.Add(cameraToInstallViewModelProvider(cameraToInstall));
                // IsPasswordProtected is nullable; an unknown value (null) does not show the
                // warning, only an explicit false does.
                if (cameraToInstall.Camera.IsPasswordProtected != null)
                {
                    if (!(bool)cameraToInstall.Camera.IsPasswordProtected)
                    {
                        // The warning is never collapsed again in this method, so once a camera
                        // without a password has been seen, it stays visible even if that camera
                        // is later removed.
                        this.InsecureCamerasTextVisibility = Visibility.Visible;
                    }
                }
            }


            // SetRecordingType assigns RecordingMethodText with the same result, so the two calls
            // agree on the text.
            this.SetRecordingMethodText(wizardState.RecordingType);
            this.SetViewAreaConfigurationText(wizardState.RecordingType, wizardState.CamerasToInstall);
            this.SetRecordingType(wizardState.RecordingType);
            this.SetKeepForDays(wizardState.IsUnlimitedDaysChecked, wizardState.DaysToKeepRecordings);
            // All the work above is synchronous, so an already completed task is returned.
            return TaskBuilder.FromIsCompleted();
        }

        /// <summary>
        ///     Appends the UI wizard data to wizard state.
        /// </summary>
        /// <param name="wizardState"> The wizard state. </param>
        /// <param name="direction"> The direction.</param>
        public override void AppendToWizardData(SetupWizardState wizardState, WizardDirection direction)
        {
            Log.Info("ControlEvent - Leaving ReadyToInstall page. In direction: {0}", direction);
        }

        /// <summary>
        ///     Sets the recording method text.
        /// </summary>
        private void SetRecordingMethodText(RecordingType recordingType)
        {
            switch (recordingType)
            {
                case RecordingType.MotionDetection:
                    this.RecordingMethodText = Resources.SetupWizard_RecordingMethodText.FormatUI(
                        Resources.SetupWizard_RecordingMethodMotionDetection);
                    break;
                case RecordingType.Continuous:
                    this.RecordingMethodText = Resources.SetupWizard_RecordingMethodText.FormatUI(
                        Resources.SetupWizard_RecordingMethodContinuous);
                    break;
                case RecordingType.Alarm:
                    // Alarm recording shows no recording method line; the empty text hides it.
                    this.RecordingMethodText = string.Empty;
                    break;
                default:
                    // Any unknown enum value is logged and shown as empty text rather than
                    // throwing.
                    Log.Warn("Invalid RecordingType {0}", recordingType);
                    this.RecordingMethodText = string.Empty;
                    break;
            }
        }

        /// <summary>
        ///     Sets the recording type.
        /// </summary>
        private void SetRecordingType(RecordingType recordingType)
        {
            switch (recordingType)
            {
                case RecordingType.MotionDetection:
                    this.RecordingMethodText = Resources.SetupWizard_RecordingMethodText.FormatUI(
                        Resources.SetupWizard_RecordingMethodMotionDetection);
                    break;
                case RecordingType.Continuous:
                    this.RecordingMethodText = Resources.SetupWizard_RecordingMethodText.FormatUI(
                        Resources.SetupWizard_RecordingMethodContinuous);
                    break;
                case RecordingType.Alarm:
                    this.RecordingMethodText = string.Empty;
                    break;
                default:
                    Log.Warn("Invalid RecordingType {0}", recordingType);
                    this.RecordingMethodText = string.Empty;
                    break;
            }
        }

        /// <summary>
        ///     Check if camera with view areas is part of the camera list to install
        /// </summary>
        /// <param name="camerasToInstall">The cameras to install</param>
        /// <returns>True if there are view area cameras to install</returns>
        private static bool AnyViewAreaCamerasToInstall(IEnumerable<CameraToInstall> camerasToInstall)
        {
            // A camera counts only if it has multiple view areas and a VideoSource above zero;
            // with an empty list this is false.
            return camerasToInstall.Any(c => c.Camera.HasMultipleViewAreas && c.Camera.VideoSource > 0);
        }

        /// <summary>
        ///     Sets the the View Area Configuration text.
        /// </summary>
        private void SetViewAreaConfigurationText(
            RecordingType recordingType,
            IEnumerable<CameraToInstall> camerasToInstall)
        {
            if (!AnyViewAreaCamerasToInstall(camerasToInstall))
            {
                // Hidden rather than Collapsed, so the text keeps its space in the layout.
                this.ViewAreaConfigurationTextVisibility = Visibility.Hidden;
                return;
            }

            switch (recordingType)
            {
                case RecordingType.MotionDetection:
                case RecordingType.Continuous:
                    this.ViewAreaConfigurationTextVisibility = Visibility.Visible;
                    break;
                case RecordingType.Alarm:
                    this.ViewAreaConfigurationTextVisibility = Visibility.Hidden;
                    break;
                default:
                    Log.Warn("Invalid RecordingType {0}", recordingType);
                    this.ViewAreaConfigurationTextVisibility = Visibility.Hidden;
                    break;
            }
        }
        /// <summary>
        ///     Sets the keep for days.
        /// </summary>
        private void SetKeepForDays(bool isUnlimitedDaysChecked, int daysToKeepRecordings)
        {
            // When unlimited is checked, daysToKeepRecordings is ignored; otherwise it is
            // formatted into the text, e.g. 30 gives the days text with 30.
            this.KeepForDaysText = isUnlimitedDaysChecked == true
                                       ? Resources.ReadyToInstallControlViewModel_Keep_for_days_Unlimited
                                       : Resources.ReadyToInstallControlViewModel_Keep_for_days.FormatUI(
                                           daysToKeepRecordings);
        }
    }
}
