/*
 * Opens the media profiles dialog for the selected server, with the owning Window passed as the
 * command parameter. AcsConfiguration.AddCamerasIfMissing first decides whether to continue. If it
 * does, a fresh dialog view model is built through the injected factory and asked for every
 * camera's profile configurations, and the dialog is shown only when at least one row comes back.
 * Cancellation and communication failures end the attempt with a log entry instead of a dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Services;
using Telvonex.ClientCommunication.Services.Camera;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.MediaProfiles.Private.UI;
using Client.Configuration.GeneralTab;
using Client.Management.Common.VideoStreaming.MediaProfiles.Data;

namespace Client.Configuration.Cameras.MediaProfiles.Private
{
    internal class MediaProfilesCommand : IMediaProfilesCommand
    {
        private readonly IServerSelectionService serverSelectionService;
        private readonly IViewService viewService;
        /// <summary>
        /// Factory called on each execution, so every opening of the dialog gets a new view model
        /// bound to that server and owner window.
        /// </summary>
        private readonly Func<ServerId, Window, MediaProfilesDialogViewModel> viewModelProvider;

        public MediaProfilesCommand(IServerSelectionService serverSelectionService, IViewService viewService, Func<ServerId, Window, MediaProfilesDialogViewModel> viewModelProvider)
        {
            this.serverSelectionService = serverSelectionService;
            this.viewService = viewService;
            this.viewModelProvider = viewModelProvider;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // Execute is synchronous as ICommand requires, so the async work is started here and
            // its task is handed to FailOnFaulted rather than awaited.
            ExecuteAsync(parameter).FailOnFaulted();
        }

        public bool CanExecute(object parameter)
        {
            // Only a Window parameter enables the command, since the window becomes the dialog's
            // owner and is passed to the view model factory.
            return parameter is Window;
        }

        private async Task ExecuteAsync(object parameter)
        {
            Log.Info("ControlEvent - Open media profiles dialog clicked");

            // The server id is read once at the start, so the whole run uses it even if the
            // selection changes while profiles are loading.
            ServerId serverId = serverSelectionService.SelectedServerId;
            Window window = parameter as Window;

            // When this returns false the method ends before any view model is created or any
            // request is made.
            if (!AcsConfiguration.AddCamerasIfMissing(window, serverId, viewService))
                return;

            try
            {
                MediaProfilesDialogViewModel viewModel = viewModelProvider(serverId, window);
                ObservableCollection<MediaProfileConfigurationsViewModel> mediaProfileCollection =
                    await GetMediaProfileConfigurationsAsync(viewModel, serverId);
                // An empty collection opens no dialog and logs nothing.
                if (mediaProfileCollection.Any())
                {
                    viewModel.MediaProfileConfigurations = mediaProfileCollection;
                    viewService.ShowDialog<MediaProfilesDialog>(window, viewModel);
                }
            }
            catch (OperationCanceledException e)
            {
                Log.Info("Cancelled showing Media Profiles Dialog. {0}", e);
            }
            catch (CommunicationException e)
            {
                Log.Warn("CommunicationException when getting media profiles! Server id: {0}, exception: {1}", serverId, e);
            }
            catch (AggregateException e)
            {
                // Cancellation and communication failures, direct or wrapped in AggregateException,
                // are logged and no dialog is opened, while every other type still propagates.
                if (e.InnerException is OperationCanceledException)
                {
                    Log.Info("Cancelled showing Media Profiles Dialog. {0}", e.InnerException);
                }
                else if (e.InnerException is CommunicationException)
                {
                    Log.Warn("CommunicationException when getting media profiles! Server id: {0}, exception: {1}", serverId, e.InnerException);
                }
                else
                {
                    // Anything else is logged, and then the whole AggregateException, not just its
                    // inner exception, is rethrown with its original stack trace.
                    Log.Warn("Unexpected exception when getting media profiles! Server id: {0}, exception: {1}", serverId, e.InnerException);

                    // Some unexpected exception e has occured here, probably will cause crash anyhow, so just
                    // rethrow exception to preserve stack trace as we hope that gives better possibilities to
                    // debug this exception
                    throw;
                }
            }
        }

        private static async Task<ObservableCollection<MediaProfileConfigurationsViewModel>>
        GetMediaProfileConfigurationsAsync(MediaProfilesDialogViewModel viewModel, ServerId serverId)
        {
            // The awaited sequence is copied into a new ObservableCollection, which the caller
            // then assigns to the view model.
            return new ObservableCollection<MediaProfileConfigurationsViewModel>(await viewModel.GetAllMediaProfileConfigurationsAsync(serverId));
        }
    }
}
