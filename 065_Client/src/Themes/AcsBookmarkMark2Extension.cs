/*
 * Theme image markup extension for the image file named in ImageFileName. It resolves the theme
 * service and theme image cache through the service resolver and passes them, with that file name
 * and "Client", to the base.
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class AcsBookmarkMark2Extension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AcsBookmarkMark2.png";

        public AcsBookmarkMark2Extension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }
}
