/*
 * Markup extension that yields the themed SelectedKeyFrameIconExperimental.png image; every
 * construction resolves the theme service and image cache and passes them to the base together
 * with the file name and "Client".
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class SelectedKeyFrameIconExperimentalExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "SelectedKeyFrameIconExperimental.png";

        public SelectedKeyFrameIconExperimentalExtension() 
            : base(
                  ServiceResolver.Resolve<IThemeService>(),
                  ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                ImageFileName,
                "Client") 
        {
        }
    }
}
