/*
 * Hosts the camera setup wizard dialog. It builds the pages, a single SetupWizardState for the
 * given server and the dialog title, then hands them to the wizard control provider together with
 * the finish and cancel callbacks. The add-cameras page receives the password page and the cancel
 * callback, and the installing page receives the finish callback, so those pages can end the
 * wizard themselves. While the pages are set up, the list of cameras already installed on the
 * server is fetched without awaiting and written into the state when it arrives. Cancel asks for
 * confirmation until an installation result exists, and both exits close the dialog through the
 * dialog result command.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Configuration.Cameras.SetupWizard.Private.AddCameras;
using Client.Properties;
using JetBrains.Annotations;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;
using Task = System.Threading.Tasks.Task;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    internal class SetupWizardDialogViewModel : DialogViewModelBase, ISetupWizardDialogViewModel
    {
        private readonly IWizardControlViewModelProvider<SetupWizardState> wizardProvider;
        private readonly SetPasswordControlViewModel setPasswordViewModel;
        private readonly AddCamerasControlViewModel addCamerasViewModel;
        private readonly IConfigureRecordingViewModel configureRecordingViewModel;
        private readonly ReadyToInstallControlViewModel readyToInstallControlViewModel;
        private readonly IRecordingStorageSettingsFacade recordingStorageSettingsFacade;
        private readonly IViewService viewService;
        private readonly ErrorHandlingControlViewModel errorHandlingControlViewModel;
        private readonly InstallingControlViewModel installingControlViewModel;
        private readonly SetupWizardState setupWizardState;

        public SetupWizardDialogViewModel(
            IWizardControlViewModelProvider<SetupWizardState> wizardProvider,
            ISetupWizardDialogParameters setupWizardDialogParameters,

            [NotNull] Func<AddCamerasViewModelParameters, AddCamerasControlViewModel> addCamerasViewModelProvider,
            [NotNull] SetPasswordControlViewModel setPasswordViewModel,
            [NotNull] IConfigureRecordingViewModel configureRecordingViewModel,
            [NotNull] ReadyToInstallControlViewModel readyToInstallControlViewModel,
            [NotNull] Func<Action, InstallingControlViewModel> installingControlViewModelProvider,
            [NotNull] ErrorHandlingControlViewModel errorHandlingControlViewModel,
            IRecordingStorageSettingsFacade recordingStorageSettingsFacade,
            IServerInformationService serverInformationService,
            IViewService viewService
            )
        {
            this.wizardProvider = wizardProvider;
            // The password page passed here is the same instance that later appears in the page
            // list, so the add-cameras page and the wizard share it.
            addCamerasViewModel =
                addCamerasViewModelProvider.Invoke(new AddCamerasViewModelParameters(setPasswordViewModel,
                                                                                     CancelWizard));
            this.configureRecordingViewModel = configureRecordingViewModel;

            this.setPasswordViewModel = setPasswordViewModel;

            this.readyToInstallControlViewModel = readyToInstallControlViewModel;

            this.recordingStorageSettingsFacade = recordingStorageSettingsFacade;
            this.viewService = viewService;
            this.errorHandlingControlViewModel = errorHandlingControlViewModel;
            // The installing page gets CompleteWizard, which lets it close the dialog with a
            // successful result.
            installingControlViewModel = installingControlViewModelProvider(CompleteWizard);
            // The recording type starts as Stationary; pages can change it later through the
            // state's public setter.
            setupWizardState = new SetupWizardState(setupWizardDialogParameters.ServerId, RecordingType.Stationary);
            // The title uses server.Name, which is left empty when the server is not known to the
            // information service.
            var server = serverInformationService.TryGetServerInformation(setupWizardDialogParameters.ServerId);
            Title = setupWizardDialogParameters.NoCameraInstalled
                ? string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                Resources.AddCameraDialogTitle_NoCameraInstalled, server?.Name)
                : string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.AddCameraDialogTitle,
                                server?.Name);
            // Runs last because it reads setupWizardState and every page field set above.
            InitializeWizardPages();
        }

        public IWizardControlViewModel<SetupWizardState> WizardControlViewModel { get; private set; }

        public string Title
        {
            get { return Get<string>(@"Title"); }
            private set { Set(value, @"Title"); }
        }

        private void InitializeWizardPages()
        {
            // The fetch starts but is not awaited, so the wizard is built at once. Pages that read
            // AlreadyInstalledCameras before the fetch finishes see an empty list.
            SetInstalledCamerasAsync().FailOnFaulted();
            var addWizardPages = new IWizardPage<SetupWizardState>[]
                                 {addCamerasViewModel, setPasswordViewModel, configureRecordingViewModel, readyToInstallControlViewModel, installingControlViewModel, errorHandlingControlViewModel};
            // The provider gets the state object, the pages in this order, from camera selection
            // through installing to error handling, and the same finish and cancel callbacks that
            // were given to the pages.
            WizardControlViewModel = wizardProvider.Provide(setupWizardState, addWizardPages, CompleteWizard, CancelWizard);
        }

        private async Task SetInstalledCamerasAsync()
        {
            try
            {
                // The empty list is set before the await, so if the server call throws, the state
                // keeps an empty list rather than whatever it held before.
                setupWizardState.AlreadyInstalledCameras = new List<CameraRecordingStorageInfoDto>();
                // Getting list of already installed cameras.
                var alreadyInstalledCameras = await recordingStorageSettingsFacade.GetCameraRecordingsStorageAsync((ServerIdDto)setupWizardState.ServerId);
                setupWizardState.AlreadyInstalledCameras = alreadyInstalledCameras;
            }
            catch (CommunicationException ex)
            {
                // Only communication failures are caught. They are logged and the wizard carries
                // on with no installed cameras known, while any other exception faults the task.
                Log.Error(ex);
            }
        }

        private void CancelWizard()
        {
            Log.Info(@"ControlEvent - Setup wizard cancel clicked.");

            // Defaults to Yes, so once an installation result has been set, cancelling closes the
            // dialog without asking.
            MessageBoxResult dialogResult = MessageBoxResult.Yes;
            if (setupWizardState.InstallationResult == null)
            {
                // The question is Yes/No, and any answer except Yes leaves the wizard open.
                dialogResult = viewService.ShowMessageBox(this,
                                                          Resources.SetupWizard_CancelMessageMessage,
                                                          Resources.SetupWizard_CancelMessageTitle,
                                                          MessageBoxButton.YesNo,
                                                          MessageBoxImage.Question, MessageBoxResult.No);
            }

            if (dialogResult == MessageBoxResult.Yes)
            {
                // A false result marks the dialog as cancelled, as opposed to the true passed by
                // CompleteWizard.
                DialogResultCommand.Execute(false);
            }
        }

        private void CompleteWizard()
        {
            Log.Info(@"ControlEvent - Setup wizard finish clicked.");

            DialogResultCommand.Execute(true);
        }
    }
}
