/*
 * Dialog model that lets the user choose ceiling or wall mounting and applies the choice to one
 * device. On OK, it subscribes to SetTiltOrientationResultMessage and sends the orientation
 * through the tilt orientation service under a progress display. It then waits until a result
 * message arrives through the messenger or the progress token is cancelled. A failed result is
 * shown in a message box, and OK then returns false.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Discovery.Private.AddDevices.ErrorHandling;
using Client.Properties;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Discovery.Private.AddDevices
{
    internal class SetOrientationDialogViewModel : DialogViewModelBase, ISetOrientationDialogViewModel
    {
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IDiscoveredDeviceViewModel selectedDevice;
        private readonly IEventMessenger eventMessenger;
        /// <summary>
        /// Recreated on each OK press; it is completed by the first result message received while
        /// subscribed, or cancelled with the progress token.
        /// </summary>
        private TaskCompletionSource<SetTiltOrientationResultMessage> taskCompletionSource;

        public SetOrientationDialogViewModel(
            ITiltOrientationService tiltOrientationService,
            IProgressService progressService,
            IViewService viewService,
            IDiscoveredDeviceViewModel selectedDevice,
            IEventMessenger eventMessenger)
        {
            Parameter.RequiresNotNull(selectedDevice);
            this.tiltOrientationService = tiltOrientationService;
            this.progressService = progressService;
            this.viewService = viewService;
            this.selectedDevice = selectedDevice;
            this.eventMessenger = eventMessenger;
            // Ceiling is the default choice when the dialog opens.
            IsCeilingSelected = true;
        }

        public bool IsCeilingSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsWallSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Only IsCeilingSelected decides: false gives Wall.
        /// </summary>
        private TiltOrientationType TiltOrientation => IsCeilingSelected
            ? TiltOrientationType.Ceiling
            : TiltOrientationType.Wall;

        protected override async Task<bool> OnOkAsync()
        {
            // Created before subscribing, so the handler never completes a null source or one left
            // over from an earlier press.
            taskCompletionSource =
                new TaskCompletionSource<SetTiltOrientationResultMessage>();
            eventMessenger.Subscribe<SetTiltOrientationResultMessage>(HandleSetTiltOrientationResultMessage);
            Log.Info("ControlEvent - Set tilt orientation");
            bool success = await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Resources.SetOrientationDialog_Title;
                model.Message = Resources.Camera_SetTiltOrientation;
                model.AddErrorMessage<Exception>(Resources.Camera_SetTiltOrientation_Failed);
                // Cancelling the progress completes the wait below as cancelled, so the progress
                // body does not hang when no result message arrives.
                ct.Register(() => { taskCompletionSource.TrySetCanceled(); });
                await tiltOrientationService.SetTiltOrientationAsync(selectedDevice, TiltOrientation, ct);
                // The service call returning is not the outcome; the outcome comes from the
                // published result message.
                await taskCompletionSource.Task;
                return true;
            });
            // Unsubscribing once the progress ends stops later messages from reaching this dialog.
            eventMessenger.Unsubscribe<SetTiltOrientationResultMessage>(HandleSetTiltOrientationResultMessage);
            if (!success)
            {
                return false;
            }

            // When success is true this task has already completed, since the progress body
            // awaited it, so this only reads the message.
            SetTiltOrientationResultMessage setTiltOrientationResultMessage = await taskCompletionSource.Task;
            if (!setTiltOrientationResultMessage.IsOk)
            {
                viewService.ShowMessageBox(this, setTiltOrientationResultMessage.ErrorMessage,
                    setTiltOrientationResultMessage.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            return setTiltOrientationResultMessage.IsOk;
        }

        private void HandleSetTiltOrientationResultMessage(SetTiltOrientationResultMessage setTiltOrientationResultMessage)
        {
            taskCompletionSource.TrySetResult(setTiltOrientationResultMessage);
        }
    }
}
