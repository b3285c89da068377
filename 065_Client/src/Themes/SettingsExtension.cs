using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    /// <summary>
    /// Markup extensions for settings icon
    /// </summary>
    public class SettingsExtension : ThemeImageExtension
    {
        /// <summary>
        /// Image file name
        /// </summary>
        public static readonly string ImageFileName = "Settings.ico";

        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsExtension()
            : base(ServiceResolver.Resolve<IThemeService>(),ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") { }
    }
}
