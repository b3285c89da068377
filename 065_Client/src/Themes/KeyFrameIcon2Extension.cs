/*
 * Theme image markup extension for the image file named in ImageFileName. Its base receives the
 * resolved theme service, the theme image cache, that file name and the string "Client".
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class KeyFrameIcon2Extension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "KeyFrameIcon2.png";

        public KeyFrameIcon2Extension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }
}
