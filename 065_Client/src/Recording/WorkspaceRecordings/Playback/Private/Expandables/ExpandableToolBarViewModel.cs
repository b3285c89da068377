/*
 * Backs a toolbar with two toggle buttons for the bookmarks and smart-search panels. All the state
 * lives in the expandables service. The view model subscribes to its change event only between
 * OnLoaded and OnUnloaded, and then refreshes every bound property, so the buttons stay in sync
 * even when another caller changes the panels.
 */
using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Recording.WorkspaceRecordings.Playback.Private.Expandables
{
    internal class ExpandableToolBarViewModel : ViewModelBase
    {
        private readonly IExpandablesService expandablesService;

        public ExpandableToolBarViewModel(IExpandablesService expandablesService)
        {
            this.expandablesService = expandablesService;

            ToggleBookmarksCommand = new RelayCommand(ToggleBookmarks);
            ToggleSmartSearchCommand = new RelayCommand(ToggleSmartSearch);
        }

        public ICommand ToggleBookmarksCommand { get; private set; }

        public ICommand ToggleSmartSearchCommand { get; private set; }

        /// <summary>
        /// Read-through to the service, so the value is current only once a property-changed
        /// notification makes bindings re-read it.
        /// </summary>
        public bool IsBookmarksExpanded => expandablesService.IsBookmarksExpanded;

        public bool IsSmartSearchExpanded => expandablesService.IsSmartSearchExpanded;

        public override void OnLoaded()
        {
            base.OnLoaded();

            expandablesService.ExpandedItemChanged += OnExpandedItemChanged;
        }

        public override void OnUnloaded()
        {
            expandablesService.ExpandedItemChanged -= OnExpandedItemChanged;

            base.OnUnloaded();
        }

        /// <summary>
        /// If bookmarks are open, both panels close; otherwise bookmarks open, and the service
        /// closes smart search.
        /// </summary>
        private void ToggleBookmarks()
        {
            if (expandablesService.IsBookmarksExpanded)
            {
                expandablesService.Collapse();
            }
            else
            {
                expandablesService.ExpandBookmarks();
            }
        }

        private void ToggleSmartSearch()
        {
            if (expandablesService.IsSmartSearchExpanded)
            {
                expandablesService.Collapse();
            }
            else
            {
                expandablesService.ExpandSmartSearch();
            }
        }

        private void OnExpandedItemChanged(object sender, EventArgs e)
        {
            // One refresh covers both flags, because any expand or collapse can change both of
            // them.
            NotifyAllPropertiesChanged();
        }
    }
}
