/*
 * Navigation journal entry that restores a page's DataContext. When the journal replays it, the
 * stored object is put back on the navigation service's current content, which the cast requires
 * to be a Page.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Client.LiveView.Views.UI
{
    [Serializable]
    public class DataContextCustomState : CustomContentState
    {
        private readonly object dataContext;

        public DataContextCustomState(object dataContext)
        {
            this.dataContext = dataContext;
        }

        public override void Replay(NavigationService navigationService, NavigationMode mode)
        {
            var page = (Page)navigationService.Content;
            page.DataContext = dataContext;
        }
    }
}
