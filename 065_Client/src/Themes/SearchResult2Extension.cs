/*
 * Theme image markup extension for the image file in ImageFileName. The theme service and image
 * cache come from the service resolver, and the base also gets the file name and "Client".
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class SearchResult2Extension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "SearchResult2.png";

        public SearchResult2Extension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }
}
