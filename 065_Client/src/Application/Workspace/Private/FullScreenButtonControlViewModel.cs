/*
 * Backs the full-screen toggle button. The command forwards to the full-screen service, and the
 * state, icon and tooltip are all read live from the service and the selected workspace. The
 * subscriptions to full-screen and workspace changes are made on load and removed on unload, and
 * each event refreshes all properties. The bindings therefore stay current only while the view is
 * loaded.
 */
using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.LiveView.FullScreen.Private;
using Client.Themes.Svg;
using FullscreenButtons = Client.Properties.Resources;

namespace Client.Application.Workspace.Private
{
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
    public class FullScreenButtonControlViewModel : ViewModelBase
    {
        private readonly IFullScreenService fullScreenService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;

        public FullScreenButtonControlViewModel(IFullScreenService fullScreenService, ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.fullScreenService = fullScreenService;
            this.selectedWorkspaceService = selectedWorkspaceService;

            // The command has no CanExecute check. Whether full screen is offered is exposed
            // separately through CanOpenFullScreen.
            ToggleFullScreenCommand = new RelayCommand(fullScreenService.ToggleFullScreen);
        }

        public ICommand ToggleFullScreenCommand { get; }

        /// <summary>
        /// Full screen is offered only when the selected workspace is LiveView, Log or Recordings.
        /// Any other identifier returns false.
        /// </summary>
        public bool CanOpenFullScreen => selectedWorkspaceService.SelectedWorkspace.Identifier == WorkspaceIdentifier.LiveView ||
            selectedWorkspaceService.SelectedWorkspace.Identifier == WorkspaceIdentifier.Log ||
                                         selectedWorkspaceService.SelectedWorkspace.Identifier == WorkspaceIdentifier.Recordings;

        public bool IsInFullScreen => fullScreenService.IsFullScreenMode;

        /// <summary>
        /// Shows the close icon while in full screen and the open icon otherwise, so the icon
        /// matches the action the button will take.
        /// </summary>
        public string FullScreenIconTemplateKey => IsInFullScreen
            ? IconKeys.CloseFullscreenIconTemplate
            : IconKeys.OpenFullscreenIconTemplate;

        /// <summary>
        /// Reads the service directly, the same way IsInFullScreen does, so the tooltip and the
        /// icon always agree.
        /// </summary>
        public string FullScreenToolTip => fullScreenService.IsFullScreenMode
            ? FullscreenButtons.FullScreen_Close
            : FullscreenButtons.FullScreen_Show;

        /// <summary>
        /// The handlers attach here rather than in the constructor, so a view model whose view is
        /// not loaded does not react to events.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            fullScreenService.FullScreenOpened += OnFullScreenOpened;
            fullScreenService.FullScreenClosed += OnFullScreenClosed;
            selectedWorkspaceService.SelectedWorkspaceChanged += OnSelectedWorkspaceChanged;
            // Refreshes once on load, so any state that changed while the view was unloaded is
            // picked up.
            NotifyAllPropertiesChanged();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            fullScreenService.FullScreenOpened -= OnFullScreenOpened;
            fullScreenService.FullScreenClosed -= OnFullScreenClosed;
            // Each subscription made in OnLoaded is removed here. A load followed by an unload
            // leaves no handler behind.
            selectedWorkspaceService.SelectedWorkspaceChanged -= OnSelectedWorkspaceChanged;
        }

        private void OnSelectedWorkspaceChanged(object sender, WorkspaceChangedEventArgs workspaceChangedEventArgs)
        {
            NotifyAllPropertiesChanged();
        }

        private void OnFullScreenClosed(object sender, EventArgs eventArgs)
        {
            NotifyAllPropertiesChanged();
        }

        private void OnFullScreenOpened(object sender, EventArgs eventArgs)
        {
            NotifyAllPropertiesChanged();
        }
    }
}
