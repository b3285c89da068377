using System;

namespace Client.Tabs
{
    /// <summary>
    /// Event class to inform about TabChanges.
    /// </summary>
    public class TabChangedEventArgs : EventArgs
    {
        public TabChangedEventArgs(ITabViewModel tabViewModel)
        {
            TabViewModel = tabViewModel;
        }

        public ITabViewModel TabViewModel { get; }

        /// <summary>
        /// Settable after construction, and it stays Guid.Empty when never assigned.
        /// </summary>
        public Guid From { get; set; }
    }
}
