using System;

namespace Client.Common.UI.Controls.Web.Private
{
    /// <summary>
    /// Event arguments for when a popup is opened.
    /// </summary>
    public class PopupOpenedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PopupOpenedEventArgs"/> class.
        /// </summary>
        /// <param name="address">The address of the popup.</param>
        public PopupOpenedEventArgs(string address)
        {
            // The address is kept as given, with no null or empty check, and cannot change after
            // construction.
            this.Address = address;
        }

        /// <summary>
        /// Gets the address of the popup.
        /// </summary>
        public string Address
        {
            get;
        }
    }
}
