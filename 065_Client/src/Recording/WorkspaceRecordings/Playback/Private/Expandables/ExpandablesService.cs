/*
 * Keeps at most one of two panels, bookmarks or smart search, expanded. The state is stored in the
 * recording user settings rather than in fields. Each of the three public operations writes both
 * flags and then raises ExpandedItemChanged. The event is raised even when the values did not
 * actually change.
 */
using System;
using Telvonex.Core.DependencyInjection;

namespace Client.Recording.WorkspaceRecordings.Playback.Private.Expandables
{
    [SingleInstance]
    internal class ExpandablesService : IExpandablesService
    {
        private readonly Recording.Settings.IRecordingUserSettings recordingUserSettings;

        public ExpandablesService(Recording.Settings.IRecordingUserSettings recordingUserSettings)
        {
            this.recordingUserSettings = recordingUserSettings;
        }

        public event EventHandler<EventArgs> ExpandedItemChanged;

        public bool IsBookmarksExpanded
        {
            // Reads go straight to the user settings, so the state reflects whatever the settings
            // currently hold.
            get => recordingUserSettings.IsBookmarksExpanded;
            private set => recordingUserSettings.IsBookmarksExpanded = value;
        }

        public bool IsSmartSearchExpanded
        {
            get => recordingUserSettings.IsSmartSearchExpanded;
            private set => recordingUserSettings.IsSmartSearchExpanded = value;
        }

        public void ExpandBookmarks()
        {
            IsBookmarksExpanded = true;
            // Clearing the other flag keeps the two panels mutually exclusive.
            IsSmartSearchExpanded = false;

            OnExpandedItemChanged(EventArgs.Empty);
        }

        public void ExpandSmartSearch()
        {
            IsBookmarksExpanded = false;
            IsSmartSearchExpanded = true;

            OnExpandedItemChanged(EventArgs.Empty);
        }

        public void Collapse()
        {
            IsBookmarksExpanded = false;
            IsSmartSearchExpanded = false;

            OnExpandedItemChanged(EventArgs.Empty);
        }

        protected virtual void OnExpandedItemChanged(EventArgs e)
        {
            RaiseEvent(ExpandedItemChanged, e);
        }

        /// <summary>
        /// The delegate is passed in as a parameter, so the null check and the call act on one
        /// snapshot of the handler list.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler.Invoke(this, e);
            }
        }
    }
}
