/*
 * Lets the user pick how a discovered camera is mounted (ceiling, wall or desk) and, on OK, asks
 * the tilt orientation service to apply that choice. The outcome comes back as a
 * SetTiltOrientationResultMessage over the event messenger, not as a return value. OnOkAsync
 * therefore subscribes a handler, runs the request inside a progress display, and waits on a
 * TaskCompletionSource that the handler completes. Once the progress display ends, it unsubscribes
 * and, if the result is not OK, shows the message's error text in a message box. It then returns
 * the result's OK flag.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using Client.Configuration.Cameras.SetupWizard.Private.AddCameras.ErrorHandling;
    using Client.Properties;

    using WindowsClientApi.Video.CameraInstallation;

    public class SetOrientationDialogViewModel : DialogViewModelBase, ISetOrientationDialogViewModel
    {
        private readonly ITiltOrientationService tiltOrientationService;

        private readonly IProgressService progressService;

        private readonly IViewService viewService;

        private readonly IDiscoveredCameraViewModel selectedCamera;

        private readonly IEventMessenger eventMessenger;

        /// <summary>
        /// A new one is created on each OK press; the message handler completes it with the result,
        /// and cancelling the progress token cancels it.
        /// </summary>
        private TaskCompletionSource<SetTiltOrientationResultMessage> taskCompletionSource;


        public SetOrientationDialogViewModel(
            ITiltOrientationService tiltOrientationService,
            IProgressService progressService,
            IViewService viewService,
            IDiscoveredCameraViewModel selectedCamera,
            IEventMessenger eventMessenger)
        {
            // Only the camera is checked for null; the other dependencies are stored as passed.
            Parameter.RequiresNotNull(selectedCamera);

            // Dependencies
            this.tiltOrientationService = tiltOrientationService;
            this.progressService = progressService;
            this.viewService = viewService;
            this.selectedCamera = selectedCamera;
            this.eventMessenger = eventMessenger;

            this.IsCeilingSelected = true;
        }


        public bool IsCeilingSelected
        {
            get { return this.Get(() => this.IsCeilingSelected); }

            set { this.Set(value); }
        }

        public bool IsWallSelected
        {
            get { return this.Get(() => this.IsWallSelected); }

            set { this.Set(value); }
        }

        public bool IsDeskSelected
        {
            get { return this.Get(() => this.IsDeskSelected); }

            set { this.Set(value); }
        }

        /// <summary>
        /// The flags are read in the order Ceiling, Wall, Desk, and the first true one wins; Desk
        /// is the fallback when none is set. Example: Ceiling false and Wall true gives Wall.
        /// </summary>
        private TiltOrientationType TiltOrientation
        {
            get
            {
                if (this.IsCeilingSelected)
                {
                    return TiltOrientationType.Ceiling;
                }

                if (this.IsWallSelected)
                {
                    return TiltOrientationType.Wall;
                }

                return TiltOrientationType.Desk;
            }
        }



        protected override async Task<bool> OnOkAsync()
        {
            this.taskCompletionSource = new TaskCompletionSource<SetTiltOrientationResultMessage>();
            // The handler is subscribed before the service call starts, so a result message sent
            // during or right after the call still reaches it.
            this.eventMessenger.Subscribe<SetTiltOrientationResultMessage>(this.HandleSetTiltOrientationResultMessage);
            Log.Info("ControlEvent - Set tilt orientation");

            Func<IProgressViewModel, CancellationToken, Task<bool>> startCallback = async (model, ct) =>
            {
                model.Title = Resources.SetOrientationDialog_Title;
                model.Message = Resources.Camera_SetTiltOrientation;
                model.AddErrorMessage<Exception>(Resources.Camera_SetTiltOrientation_Failed);

                // Cancelling the progress cancels the completion source, so the await below ends
                // instead of waiting for a message that may never arrive.
                ct.Register(this.taskCompletionSource.SetCanceled);
                await this.tiltOrientationService.SetTiltOrientationAsync(
                    this.selectedCamera,
                    this.TiltOrientation,
                    ct);

                // This completes only when the handler receives the result message or the token is
                // cancelled.
                await this.taskCompletionSource.Task;

                return true;
            };

            var success = await this.progressService.ShowProgressAsync(this, startCallback);

            // The handler is unsubscribed whatever the outcome, so later result messages no longer
            // reach it.
            this.eventMessenger.Unsubscribe<SetTiltOrientationResultMessage>(
                this.HandleSetTiltOrientationResultMessage);

            if (!success)
            {
                return false;
            }

            // If the callback reached its return, the source already holds the message, so this
            // await returns at once.
            var setTiltOrientationResultMessage = await this.taskCompletionSource.Task;
            if (!setTiltOrientationResultMessage.IsOk)
            {
                this.viewService.ShowMessageBox(
                    this,
                    setTiltOrientationResultMessage.ErrorMessage,
                    setTiltOrientationResultMessage.ErrorTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }

            return setTiltOrientationResultMessage.IsOk;
        }

        /// <summary>
        /// Passes the message received from the messenger into the source that OnOkAsync awaits.
        /// </summary>
        private void HandleSetTiltOrientationResultMessage(
            SetTiltOrientationResultMessage setTiltOrientationResultMessage)
        {
            this.taskCompletionSource.SetResult(setTiltOrientationResultMessage);
        }
    }
}
