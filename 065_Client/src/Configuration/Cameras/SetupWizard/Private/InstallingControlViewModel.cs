/*
 * Runs the installing page of the camera setup wizard. It sends the selected drives and cameras to
 * the server through the installation facade. It then polls until the server has reported a result
 * for every camera, has signalled completion, or the user cancels. Progress and per-camera results
 * arrive through callbacks and are written under locks. The outcome is stored in the shared wizard
 * state, and the page either invokes the completion action or marks itself skipped, depending on
 * whether that outcome is OK.
 */
using Client.Configuration.Discovery;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Remoting;
using Telvonex.Core.CustomTypes.Cameras;
using Telvonex.Core.Logging;

using CA.Core.Remoting;

using Client.Common.Setup.Wizard;
using Client.Common.UI.Wizard;
using Client.Properties;

using WindowsClientApi.Common;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    internal class InstallingControlViewModel : WizardPageViewModelBase<SetupWizardState>
    {
        private readonly ICameraInstallationFacade cameraInstallationFacade;
        private readonly Action completeAction;
        /// <summary>
        /// Per-camera results from the server. Polling stops once their count equals the number of
        /// cameras to install. The list also serves as the lock object for the result callback.
        /// </summary>
        private readonly IList<CameraInstallationResultDto> installedCameras;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Set by a finish message, by an install error, or by a successful outcome. It ends the
        /// polling loop and enables cancelling the wizard.
        /// </summary>
        private bool isInstallationComplete;

        public InstallingControlViewModel(ICameraInstallationFacade cameraInstallationFacade, Action completeAction)
        {
            this.cameraInstallationFacade = cameraInstallationFacade;
            this.completeAction = completeAction;
            installedCameras = new List<CameraInstallationResultDto>();
        }

        public override string Title
        {
            get { return Resources.SetupWizard_Installing; }
        }

        public int Progress
        {
            get { return this.Get<int>(); }
            private set { this.Set(value); }
        }

        public bool IsCancelling
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        public InstallationResult InstallationResult { get; private set; }

        public override bool CanCancelWizard
        {
            // Cancelling is offered only after installation has ended, so the user cannot leave
            // the wizard mid-install.
            get { return isInstallationComplete; }
        }

        public override bool CanNavigateToPrevious
        {
            get { return false; }
        }

        public override bool CanNavigateToNext
        {
            get { return false; }
        }

        #region Public Methods and Operators
        /// <summary>
        /// The install call must return before polling starts. The wizard state's result is only
        /// filled in after polling, so the IsInstallationOk check reads the final outcome.
        /// </summary>
        public override async Task ApplyWizardDataToPageAsync(SetupWizardState wizardState, WizardDirection direction)
        {
            var progress = new RemotePartialResult<double>(OnProgressHandler);
            var cameraResultPartialResult = new RemotePartialResult<InstallationResultDto>(OnInstallationResultHandler);

            await InstallCamerasAsync(wizardState, progress, cameraResultPartialResult);
            await WaitForServerToFinishAsync(wizardState);

            if (wizardState.InstallationResult.IsInstallationOk())
            {
                isInstallationComplete = true;
                completeAction.Invoke();
            }
            else
            {
                // A failed outcome skips this page instead of invoking the completion action.
                IsSkipped = true;
            }
        }

        public override void AppendToWizardData(SetupWizardState wizardState, WizardDirection direction)
        {
        }
        #endregion

        #region Methods
        private async Task InstallCamerasAsync(SetupWizardState wizardState, IRemotePartialResult<double> progress, IRemotePartialResult<InstallationResultDto> cameraResultPartialResult)
        {
            try
            {
                var addDrives = Converter.ToDriveInfoDataDtos(wizardState.SelectedDrives);
                var camerasToInstall = Converter.ToCameraToInstallDtos(wizardState.CamerasToInstall);

                await cameraInstallationFacade.InstallCamerasAsync(wizardState.ServerId, addDrives, camerasToInstall, wizardState.Password, wizardState.RecordingType, Resources.Views_New_GridViewFrameName, progress.ToRemoteResultUI(), cameraResultPartialResult.ToRemoteResultUI());
            }
            catch (OperationCanceledException exception)
            {
                // Timeouts, cancellations and communication failures are logged and turned into an
                // unexpected-error result, which makes the polling loop exit at once.
                Log.Warn("Task timeout.", exception);
                PrepareToQuitWizard();
            }
            catch (CommunicationException exception)
            {
                Log.Warn(exception);
                PrepareToQuitWizard();
            }
        }

        private async Task WaitForServerToFinishAsync(SetupWizardState wizardState)
        {
            // Checks every two seconds. For example, with three cameras to install it keeps
            // waiting until three results are in, unless completion or a cancel request comes
            // first.
            while (installedCameras.Count() != wizardState.CamerasToInstall.Count() && !isInstallationComplete && !IsCancelling)
            {
                await TaskEx.Delay(TimeSpan.FromSeconds(2));
            }

            // A result set by a finish message or an install error takes precedence over one built
            // from the collected camera results.
            if (InstallationResult != null)
            {
                wizardState.InstallationResult = InstallationResult;
            }
            else
            {
                wizardState.InstallationResult = Converter.ToInstallationResult(installedCameras);
            }
            // The cancel flag is copied whichever source produced the result.
            wizardState.InstallationResult.IsCanceled = IsCancelling;
        }

        private void OnProgressHandler(double currentProgress)
        {
            lock (syncRoot)
            {
                // Scales the 0-to-1 fraction to a percentage and truncates it, so 0.456 becomes
                // 45.
                Progress = (int)(currentProgress * 100);
            }
        }

        private void OnInstallationResultHandler(InstallationResultDto installationResult)
        {
            lock (installedCameras)
            {
                // A finish message ends polling and records a result built from the unknown-error
                // resource, which then replaces the per-camera list in the wizard state. Messages
                // that are neither finished nor carry a camera result are ignored.
                if (installationResult.IsInstallationFinished)
                {
                    InstallationResult = new InstallationResult(Resources.SetupWizard_ErrorReason_Unknown);
                    isInstallationComplete = true;
                }
                else if (installationResult.CameraInstallationResultDto != null)
                {
                    installedCameras.Add(installationResult.CameraInstallationResultDto);
                }
            }
        }

        private void PrepareToQuitWizard()
        {
            InstallationResult = new InstallationResult(Resources.SetupWizard_UnexpectedInstallationError);
            isInstallationComplete = true;
        }
    #endregion
    }
}
