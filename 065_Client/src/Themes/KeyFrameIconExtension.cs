using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;
namespace Client.Themes
{
    /// <summary>
    /// Markup extensions for key frame icon
    /// </summary>
    public class KeyFrameIconExtension : ThemeImageExtension
    {

        /// <summary>
        /// Image file name
        /// </summary>
        public static readonly string ImageFileName = "KeyFrameIcon.png";

        /// <summary>
        /// Constructor
        /// </summary>
        public KeyFrameIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(),ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") { }
    }
}
