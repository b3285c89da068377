/*
 * Command that switches smart search on through the playback control view model, logging and
 * recording telemetry each time it runs while a view page is present. It toggles only when smart
 * search is currently off, so running it again leaves smart search on instead of turning it off.
 */
using System;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    public class EnableSmartSearchCommand : IEnableSmartSearchCommand
    {
        private readonly IPlaybackControlViewModel playbackControlViewModel;

        public EnableSmartSearchCommand(IPlaybackControlViewModel playbackControlViewModel)
        {
            this.playbackControlViewModel = playbackControlViewModel;
        }

        #region ICommand Members

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute
        /// on its own requery passes rather than when ViewPageViewModel changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion

        #region ICommand Members
        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                PageTelemetry.CommandExecuted(this);
                Log.Info("ControlEvent - EnableSmartSearch");
                if (!playbackControlViewModel.IsSmartSearchEnabled)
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
