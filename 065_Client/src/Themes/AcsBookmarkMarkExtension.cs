using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    /// <summary>
    /// Markup extensions for ACS Bookmark Mark
    /// </summary>
    public class AcsBookmarkMarkExtension : ThemeImageExtension
    {
        /// <summary>
        /// Image file name
        /// </summary>
        public static readonly string ImageFileName = "AcsBookmarkMark.png";

        /// <summary>
        /// Constructor
        /// </summary>
        public AcsBookmarkMarkExtension()
            : base(ServiceResolver.Resolve<IThemeService>(),ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") { }
    }
}
