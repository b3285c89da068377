/*
 * Builds the context-menu items for a playback view frame: a navigate or back item when the page
 * allows navigation, plus a take-snapshot item that is always added. CreateMenuItems stores the
 * frame view model in a field that the CanNavigate and CanTakeSnapShot predicates read later.
 * Commands from an earlier menu therefore evaluate against whichever frame was passed most
 * recently. The snapshot item targets the recordings control, resolved lazily.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.UI;
using Client.Properties;
using Client.Recording.WorkspaceRecordings.Playback.Process;
using Client.Recording.WorkspaceRecordings.Private;

namespace Client.Recording.WorkspaceRecordings.Playback
{
    public class PlaybackContextMenuService : IPlaybackContextMenuService
    {
        private readonly Lazy<IRecordingsControl> recordingsControl;
        /// <summary>
        /// Replaced on each CreateMenuItems call; the predicates dereference it without a check, so
        /// they require CreateMenuItems to have run first.
        /// </summary>
        private PlaybackViewFrameViewModel playbackViewFrameViewModel;

        public PlaybackContextMenuService(Lazy<IRecordingsControl> recordingsControl)
        {
            this.recordingsControl = recordingsControl;
        }

        public IEnumerable<MenuItemViewModelBase> CreateMenuItems(PlaybackViewFrameViewModel playbackViewFrameViewModel)
        {
            Parameter.RequiresNotNull(playbackViewFrameViewModel);
            this.playbackViewFrameViewModel = playbackViewFrameViewModel;

            var menuItems = new List<MenuItemViewModelBase>();  
            
            // CanNavigate ignores its parameter, so null is passed only to satisfy the command
            // predicate signature.
            if (this.CanNavigate(null))
            {
                menuItems.Add(this.CreateNavigateMenuItem());
            }

            menuItems.Add(this.CreateTakeSnapshotMenuItem());
            
            return menuItems;
        }

        private CameraMenuItemViewModel CreateNavigateMenuItem()
        {
            ICommand navigateCommand = new RelayCommand(ExecuteNavigate, this.CanNavigate);
            var navigateHeader = Resources.Views_Navigate;

            // A null IsSnapshotFunc-style check: a null IsInSingleViewFunc counts as not single
            // view, keeping the plain navigate header and command.
            if (playbackViewFrameViewModel.ViewPageViewModel.IsInSingleViewFunc != null 
                && playbackViewFrameViewModel.ViewPageViewModel.IsInSingleViewFunc.Invoke())
            {
                navigateHeader = Resources.Views_Back;
                navigateCommand = new RelayCommand(ExecuteNavigateBack, this.CanNavigate);
            }

            // ExecuteNavigate and ExecuteNavigateBack both cast their parameter to
            // PlaybackViewFrameViewModel.
            return new CameraMenuItemViewModel(
                navigateHeader,
                navigateCommand,
                this.playbackViewFrameViewModel);
        }

        private CameraMenuItemViewModel CreateTakeSnapshotMenuItem()
        {
            var commandTakeSnapShot = new RelayCommand(TakeSnapShot, CanTakeSnapShot);
            // Reading Value here resolves the lazy recordings control at menu creation time.
            var target = recordingsControl.Value;

            var takeSnapshotMenuItem = new CameraMenuItemViewModel(
                Resources.Views_TakeSnapshot,
                commandTakeSnapShot,
                target,
                false);

            // The initial enabled state is taken from the current playback state when the menu is
            // built.
            takeSnapshotMenuItem.IsEnabled = this.CanTakeSnapShot(null);

            return takeSnapshotMenuItem;
        }

        private bool CanNavigate(object parameter)
        {
            // CanNavigateFunc is invoked without a null check, unlike IsInSingleViewFunc above.
            return playbackViewFrameViewModel.ViewPageViewModel.CanNavigateFunc.Invoke();
        }

        private bool CanTakeSnapShot(object obj)
        {
            return playbackViewFrameViewModel.IsRecordingVisible && HasPrivilegesForSnapshot();
        }

        /// <summary>
        /// Grants the snapshot only when a camera exists, it has user privileges, and
        /// IsSnapshotPrevented is false. A null camera, null privileges or a prevented snapshot all
        /// return false.
        /// </summary>
        private bool HasPrivilegesForSnapshot()
        {
            var camera = this.playbackViewFrameViewModel.Camera;
            if (camera == null)
            {
                return false;
            }

            var isSnapshotPrevented = camera.UserPrivileges?.IsSnapshotPrevented;
            if (isSnapshotPrevented == true)
            {
                return false;
            }

            // True has already been excluded, so a non-null value here means false and allows the
            // snapshot. Missing privileges give null and deny it.
            return isSnapshotPrevented != null;
        }

        private static void ExecuteNavigate(object parameter)
        {
            var viewFrameViewModel = (PlaybackViewFrameViewModel)parameter;
            viewFrameViewModel.Navigate();
        }

        private static void ExecuteNavigateBack(object parameter)
        {
            var viewFrameViewModel = (PlaybackViewFrameViewModel)parameter;
            viewFrameViewModel.NavigateBackCommand.Execute(null);
        }

        private void TakeSnapShot(object parameter)
        {
            // The parameter is cast to the concrete RecordingsControl, not the IRecordingsControl
            // interface held in the field.
            var recordingsWindow = (RecordingsControl)parameter;
            recordingsWindow.ExecutePlaybackSnapshot(true);
        }
    }
}
