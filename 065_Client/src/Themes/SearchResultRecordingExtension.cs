/*
 * Supplies XAML with the themed SearchResultRecording.png image; every construction resolves the
 * theme service and image cache and passes them to the base along with the file name and "Client".
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    public class SearchResultRecordingExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "SearchResultRecording.png";

        public SearchResultRecordingExtension()
            : base(           
               ServiceResolver.Resolve<IThemeService>(),
            ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                ImageFileName,
                "Client")
        { }
    }
}
