/*
 * Code-behind for the event search tab view; it only loads the view's markup.
 */
using System.Windows.Controls;

namespace Client.Recordings.EventSearch.Private
{
    public partial class EventSearchTabView : UserControl
    {
        public EventSearchTabView()
        {
            InitializeComponent();
        }
    }
}
