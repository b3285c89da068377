/*
 * Markup extension for the themed GooglePlayBadge.png image; each new instance resolves the theme
 * service and image cache, then passes them to the base with the file name and "Client".
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class GooglePlayBadgeExtension: ThemeImageExtension
    {
        public static readonly string ImageFileName = "GooglePlayBadge.png";

        public GooglePlayBadgeExtension()
            : base(
                 ServiceResolver.Resolve<IThemeService>(),
             ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                 ImageFileName,
                 "Client")
        { }
    }
}
