using Client.Common.Cache.WebPageFeatures.Data;

namespace Client.Common.Cache.WebPageFeatures
{
    /// <summary>
    /// All web page features have been updated.
    /// </summary>
    public class WebPageFeaturesEventArgs : EventArgs
    {
        /// <summary>
        /// The list is stored as given, not copied, so later changes to it are visible to handlers.
        /// </summary>
        public WebPageFeaturesEventArgs(IReadOnlyList<WebPageId> webPageIds)
        {
            WebPageIds = webPageIds;
        }

        /// <summary>
        /// Identifiers for all web pages that are available.
        /// </summary>
        public IReadOnlyList<WebPageId> WebPageIds { get; }
    }
}
