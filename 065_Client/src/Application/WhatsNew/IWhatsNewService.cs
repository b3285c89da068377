namespace Client.Application.WhatsNew
{
    /// <summary>
    /// Opens the "What's new" content.
    /// </summary>
    public interface IWhatsNewService
    {
        /// <summary>
        /// When topic is null, the tab opens without a specific topic.
        /// </summary>
        void OpenWhatsNewTab(string topic = null);

        void OpenWhatsNewPage();

        /// <summary>
        /// Returns the address of the "What's new" page.
        /// </summary>
        string GetWhatsNewAddress();
    }
}
