/*
 * Lets WPF navigation store a page's data context in a journal entry; when the entry is revisited,
 * Replay puts the stored object back on the current page.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Client.LiveView.Views.UI
{
    [Serializable]
    public class DataContextContentState : CustomContentState
    {
        private readonly object dataContext;

        public DataContextContentState(object dataContext)
        {
            this.dataContext = dataContext;
        }

        public override void Replay(NavigationService navigationService, NavigationMode mode)
        {
            // Content must be a Page, or this cast throws.
            var page = (Page)navigationService.Content;
            page.DataContext = dataContext;
        }
    }
}
