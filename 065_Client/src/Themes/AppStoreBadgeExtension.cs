/*
 * Markup extension for the themed AppStoreBadge.png image; each new instance resolves the theme
 * service and image cache, then passes them to the base with the file name and "Client".
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class AppStoreBadgeExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AppStoreBadge.png";

        public AppStoreBadgeExtension()
            : base(
                 ServiceResolver.Resolve<IThemeService>(),
             ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                 ImageFileName,
                 "Client")
        { }
    }
}
