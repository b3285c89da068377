using Client.Common.Cache.ComponentWebPages.Data;

namespace Client.Common.Cache.ComponentWebPages
{
    /// <summary>
    /// Converts the SVG icons of web pages to XAML.
    /// </summary>
    public interface ISvgIconConverter
    {
        /// <summary>
        /// Returns false when the icon cannot be converted, and the out value must then be ignored.
        /// </summary>
        bool TryConvertToXaml(WebPageIcon webPageIcon, out string xamlIcon);
    }
}
