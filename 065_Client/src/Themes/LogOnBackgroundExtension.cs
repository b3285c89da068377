using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    /// <summary>
    /// Markup extensions for Log on background image
    /// </summary>
    public class LogOnBackgroundExtension : ThemeImageExtension
    {
        /// <summary>
        /// Image file name
        /// </summary>
        public static readonly string ImageFileName = "LogOnBackground.png";

        /// <summary>
        /// Constructor
        /// </summary>
        public LogOnBackgroundExtension()
            : base(ServiceResolver.Resolve<IThemeService>(),ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") { }
    }
}
