using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    /// <summary>
    /// Search result background
    /// </summary>
    public class SearchResultExtension : ThemeImageExtension
    {
        /// <summary>
        /// Image file name
        /// </summary>
        public static readonly string ImageFileName = "SearchResult.png";

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchResultExtension()
            : base(ServiceResolver.Resolve<IThemeService>(),ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") { }
    }
}
