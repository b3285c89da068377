using System;
using System.Windows.Navigation;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;


namespace Client.LiveView.WorkspaceLiveView.Private
{
    /// <summary>
    /// Interaction logic for LiveViewFrame.xaml
    /// </summary>
    public partial class LiveViewFrame
    {
        /// <summary>
        /// Set by a server change and consumed by the next Navigated, which then clears the
        /// journal.
        /// </summary>
        private bool isNewServer;

        public LiveViewFrame()
        {
            InitializeComponent();
            IServerSelectionService serverService = ServiceLocator.Get<IServerSelectionService>();
            // Only marks the change. The journal is cleared once the next page has been navigated
            // to.
            serverService.SystemSelectedServerChanged += HandleSelectedServerChanged;

            // An empty handler means SelectionChanged always has a subscriber and can be raised
            // without a null check.
            SelectionChanged += delegate { return; };
        }

        public event EventHandler SelectionChanged;
        
        private void HandleSelectedServerChanged(object sender, EventArgs e)
        {
            isNewServer = true;
        }

        private void LiveViewFrame_Navigated(object sender, NavigationEventArgs e)
        {
            // Framework bug: When Frame.Navigation(page) is called the WPF framework delays the actual navigation until it thinks that it 
            // has nothing else left to do. The journal is cleared whenever a new page has been navigated to but we can't clear it within
            // the framework property change handler since the control flow has not returned there yet... The first time we encounter this 
            // situation we listen to the Navigated event.

            if (isNewServer)
            {
                ClearJournal();
                // Only the first navigation after a server change clears the journal. Later
                // navigations keep their back history.
                isNewServer = false;
            }
        }

        private void LiveViewFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            Log.Warn("Navigation failed event received");
        }

        private void ClearJournal()
        {
            // We're not allowed to remove the current entry, but as soon as we navigate forward there is no more back
            while (CanGoBack)
            {
                RemoveBackEntry();
            }
        }

        /// <summary>
        /// Selection changes bubbling up from controls inside the page are re-raised as a plain
        /// event on the frame.
        /// </summary>
        private void LiveViewFrame_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            SelectionChanged(this, EventArgs.Empty);
        }
    }
}
