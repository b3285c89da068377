/*
 * Command that switches smart search off through the playback control view model, logging and
 * recording telemetry each time it runs while a view page is present. It toggles only when smart
 * search is currently enabled, so running it again leaves smart search off instead of turning it
 * back on.
 */
using System;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    public class DisableSmartSearchCommand : IDisableSmartSearchCommand
    {
        private readonly IPlaybackControlViewModel playbackControlViewModel;

        public DisableSmartSearchCommand(IPlaybackControlViewModel playbackControlViewModel)
        {
            this.playbackControlViewModel = playbackControlViewModel;
        }

        #region ICommand Members

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion

        #region ICommand Members
        public void Execute(object parameter)
        {
            // Execute repeats the CanExecute check, so a call without a view page does nothing,
            // not even logging.
            if (CanExecute(parameter))
            {
                PageTelemetry.CommandExecuted(this);
                Log.Info("ControlEvent - DisableSmartSearch");
                if (playbackControlViewModel.IsSmartSearchEnabled)
                {
                    playbackControlViewModel.ToggleSmartSearch();
                }
            }
        }

        public virtual bool CanExecute(object parameter)
        {
            return playbackControlViewModel.ViewPageViewModel != null;
        }
        #endregion
    }
}
