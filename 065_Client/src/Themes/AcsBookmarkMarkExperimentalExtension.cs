/*
 * Supplies XAML with the themed AcsBookmarkMarkExperimental.png image; every construction resolves
 * the theme service and image cache and passes them to the base with the file name and "Client".
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class AcsBookmarkMarkExperimentalExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AcsBookmarkMarkExperimental.png";

        public AcsBookmarkMarkExperimentalExtension()
            : base(
                ServiceResolver.Resolve<IThemeService>(),
            ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                ImageFileName,
                "Client")
        { }
    }
}
