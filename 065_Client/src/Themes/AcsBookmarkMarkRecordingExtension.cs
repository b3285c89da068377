/*
 * Markup extension for the themed AcsBookmarkMarkRecording.png image; each instance resolves the
 * theme service and image cache and hands them to the base with the file name and "Client".
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class AcsBookmarkMarkRecordingExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AcsBookmarkMarkRecording.png";

        public AcsBookmarkMarkRecordingExtension()
            : base(ServiceResolver.Resolve<IThemeService>(),
               ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                ImageFileName,
                "Client")
        { }
    }
}
