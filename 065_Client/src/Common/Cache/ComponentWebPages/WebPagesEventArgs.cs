using Client.Common.Cache.ComponentWebPages.Data;

namespace Client.Common.Cache.ComponentWebPages
{
    /// <summary>
    /// Event arguments containing list of web pages.
    /// </summary>
    public class WebPagesEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebPagesEventArgs"/> class.
        /// </summary>
        /// <param name="webPages">Web pages.</param>
        public WebPagesEventArgs(IReadOnlyList<ComponentWebPageModel> webPages)
        {
            // The list is stored as passed, not copied.
            WebPages = webPages;
        }

        /// <summary>
        /// Gets the web pages.
        /// </summary>
        /// <value>
        /// The web pages.
        /// </value>
        public IReadOnlyList<ComponentWebPageModel> WebPages { get; }
    }

}
