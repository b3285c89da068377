/*
 * Supplies the resource key string for a framework element section style, and a theme image markup
 * extension that gets the theme service and image cache from the service resolver and loads one
 * fixed image file.
 */
using System.Windows;

namespace Client.Themes
{
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    public static class FrameworkElementSectionStyleKeys
    {
        public static string FrameworkElementSectionStyleKey
        {
            get { return "FrameworkElementSectionStyleKey"; }
        }
    }

    public class AcsSmartSearchResultExtension : ThemeImageExtension
    {
        public AcsSmartSearchResultExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                ImageFileName,
                "Client")
        {
        }

        /// <summary>
        /// This static field is read in the constructor's base call, and static initializers run
        /// before the first instance is built, so it is already set then.
        /// </summary>
        public static readonly string ImageFileName = "AcsSmartSearchResult.png";
    }
}
