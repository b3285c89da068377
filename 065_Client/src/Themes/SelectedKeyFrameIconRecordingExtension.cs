/*
 * Markup extension that yields the themed SelectedKeyFrameIconRecording.png image; every
 * construction resolves the theme service and image cache and passes them to the base together
 * with the file name and "Client".
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class SelectedKeyFrameIconRecordingExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "SelectedKeyFrameIconRecording.png";

        public SelectedKeyFrameIconRecordingExtension()
            : base(
                ServiceResolver.Resolve<IThemeService>(),
                ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                ImageFileName,
                "Client")
        { 
        }
    }
}
