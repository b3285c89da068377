/*
 * Backs the object detection settings control: it tracks a selected camera and a list of
 * AOA-compatible cameras, gets each camera's settings document URI from the analytics facade, and
 * opens a web settings dialog for them. SetConfigurationAsync is the loading path. It replaces a
 * shared CancellationTokenSource that OnUnloaded cancels, then stores the selected camera's URI in
 * UriSubPath. Changes to SelectedCamera or UriSubPath recompute CanEditObjectDetectionSettings.
 * The edit command runs EditObjectDetectionSettingsAsync, which builds one parameter set per
 * camera that has a URI and passes the list to a dialog view model made by the factory.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using Client.Common.Cameras.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.AoaSettings;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.MotionDetection;
using Client.Configuration.Cameras.Record.Data;
using Client.Properties;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Rules.Controls.ObjectDetectionSettings
{
    public class ObjectDetectionSettingsViewModel : ViewModelBase
    {
        private readonly IViewService viewService;
        private readonly IAnalyticscgFacade analyticscgFacade;
        private readonly AoaSettingsWebViewModelFactoryHandler aoaSettingsWebViewModelFactory;
        /// <summary>
        /// Shared by SetConfigurationAsync and OnUnloaded. It is null before the first load and
        /// after unload, so both use null-conditional access.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public ObjectDetectionSettingsViewModel(IViewService viewService, 
            IAnalyticscgFacade analyticscgFacade,
            AoaSettingsWebViewModelFactoryHandler aoaSettingsWebViewModelFactory,
            RecordingMethodTitleEnableViewModel recordingMethodTitleEnableViewModel)
        {
            this.viewService = viewService;
            this.analyticscgFacade = analyticscgFacade;
            this.aoaSettingsWebViewModelFactory = aoaSettingsWebViewModelFactory;
            this.RecordingMethodTitleEnableViewModel = recordingMethodTitleEnableViewModel;

            EditObjectDetectionSettingsCommand = new RelayCommand(EditObjectDetectionSettingsCommandHandler);

            // Both properties are unset at construction, so the first evaluation makes the flag
            // false. The handler then keeps the flag current as they change.
            PropertyChanged += OnPropertyChanged;
            EvaluateCanEditObjectDetectionSettings();
        }

        public ICommand EditObjectDetectionSettingsCommand { get; }

        public Uri UriSubPath { get => Get<Uri>(); set => Set(value); }

        public RecordingMethodTitleEnableViewModel RecordingMethodTitleEnableViewModel { get; }

        public bool CanEditObjectDetectionSettings {get => Get<bool>(); set => Set(value); }

        public CameraRecordModel SelectedCamera { get => Get<CameraRecordModel>(); set => Set(value); }

        public IReadOnlyList<CameraRecordModel>? AoaCompatibleCameras { get => Get<IReadOnlyList<CameraRecordModel>?>(); set => Set(value); }

        public override void OnUnloaded()
        {
            // Cancelling stops lookups still running from SetConfigurationAsync. Nulling the field
            // after disposal keeps a later load from cancelling or disposing the same source
            // again.
            this.cancellationTokenSource?.Cancel();
            this.cancellationTokenSource?.Dispose();
            this.cancellationTokenSource = null;

            base.OnUnloaded();
        }

        public async Task SetConfigurationAsync()
        {
            // A load still in progress is cancelled before its source is disposed and replaced, so
            // each call works with its own token.
            await (this.cancellationTokenSource?.CancelAsync() ?? Task.CompletedTask);

            this.cancellationTokenSource?.Dispose();
            this.cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = this.cancellationTokenSource.Token;

            List <Uri> uriList = new List<Uri>();
            //Get all object detection settings document uri
            if (AoaCompatibleCameras is not null)
            {
                foreach (var camera in AoaCompatibleCameras)
                {
                    Uri cameraDocumentUri = await GetObjectDetectionSettingsUriAsync(camera, cancellationToken);
                    uriList.Add(cameraDocumentUri);
                }
            }

            //Get actually selected camera document uri

            if (SelectedCamera is null)
            {
                // With no selected camera, UriSubPath keeps its previous value and the edit flag
                // is not reset here.
                return;
            }

            var documentUri = await GetObjectDetectionSettingsUriAsync(SelectedCamera, cancellationToken);
            // Setting UriSubPath makes OnPropertyChanged re-evaluate the edit flag. A null URI
            // from the facade leaves editing disabled.
            UriSubPath = documentUri;
        }

        private void EditObjectDetectionSettingsCommandHandler()
        {
            // The command handler is synchronous, so the async edit is started without awaiting,
            // and its task is handed to CrashOnFaulted.
            EditObjectDetectionSettingsAsync().CrashOnFaulted();
        }

        private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only these two properties feed the flag. Other changes, including the flag's own
            // change, are ignored, so setting the flag does not trigger another evaluation.
            if (e.PropertyName is nameof(SelectedCamera) or nameof(UriSubPath))
            {
                EvaluateCanEditObjectDetectionSettings();
            }
        }

        private void EvaluateCanEditObjectDetectionSettings()
        {
            CanEditObjectDetectionSettings = SelectedCamera is not null && UriSubPath is not null;
        }

        private async Task<Uri> GetObjectDetectionSettingsUriAsync(CameraRecordModel camera, CancellationToken cancellationToken)
        {
            // The facade is queried with the camera's id DTO, not with the camera model.
            return await analyticscgFacade.GetMotionSettingsDocumentUriAsync(camera.Camera.ToCameraIdDto(), cancellationToken);
        }

        private async Task EditObjectDetectionSettingsAsync()
        {
            Log.Info("ControlEvent - setup clicked");

            if(AoaCompatibleCameras is null)
            {
                // Without a camera list, no lookup is made and no dialog opens.
                return;
            }

            var owner = new WindowWrapper(View.FindOwner());

            List<AoaSettingsWebParameters> parameters = new List<AoaSettingsWebParameters>();

            try
            {
                foreach (var camera in AoaCompatibleCameras)
                {
                    // A disabled camera needs confirmation. No abandons the whole edit, including
                    // cameras already collected. Yes keeps this camera in the loop.
                    if (!camera.Camera.IsEnabled)
                    {
                        var result = viewService.ShowMessageBoxWithTelemetry(this, Resources.EditConfigurationForDisabledCamera,
                            Resources.RecordingMethodViewModel_Title, MessageBoxButton.YesNo, MessageBoxImage.Question,
                            UserInteractionTelemetryResources.EditDisabledCamera);
                        if (result == MessageBoxResult.No)
                        {
                            Log.Info("Edit Object detection - the camera is disabled and the user decided not to edit");
                            return;
                        }

                        Log.Info("Edit Object detection - the camera is disabled but the user decided to edit anyway");
                    }

                    var title = string.Format(CultureInfo.InvariantCulture, Resources.ObjectDetectionSettingsDialog_Title, camera.Name);
                    // CancellationToken.None means these lookups are cancelled neither by
                    // OnUnloaded nor by a new SetConfigurationAsync call.
                    Uri uri = await GetObjectDetectionSettingsUriAsync(camera, CancellationToken.None);

                    // Cameras without a URI are left out. If none has one, the dialog still opens
                    // with an empty list.
                    if (uri is not null)
                    {
                        //this is AOA scenario
                        var aoaSettingsWebParameters = new AoaSettingsWebParameters(camera.Camera, uri, title);
                        parameters.Add(aoaSettingsWebParameters);
                    }
                }

                OpenAcapAoaConfigurationDialog(owner, parameters);
                
            }
            catch (Exception ex)
            {
                // A failure in a lookup or in the dialog is logged as a warning and not rethrown,
                // so the task completes normally.
                Log.Warn("Failed to open AOA settings web dialog. Exception: {0}", ex);
            }
        }

        private bool OpenAcapAoaConfigurationDialog(IWindowWrapper ownerWindow, List<AoaSettingsWebParameters> parameters)
        {
            Log.Info($"ControlEvent - Showing the configuration dialog for AOA scenario");
            var aoaWebViewModel = this.aoaSettingsWebViewModelFactory.Invoke(parameters); 
            
            // A null dialog result is reported as false.
            return viewService.ShowDialog<AoaSettingsWebDialog>(ownerWindow.Window, aoaWebViewModel) ?? false;
        }
    }
}
