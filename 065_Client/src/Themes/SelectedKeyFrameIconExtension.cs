using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;
namespace Client.Themes
{
    /// <summary>
    /// Markup extensions for selected key frame icon
    /// </summary>
    public class SelectedKeyFrameIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// Image file name
        /// </summary>
        public static readonly string ImageFileName = "SelectedKeyFrameIcon.png";

        /// <summary>
        /// Constructor
        /// </summary>
        public SelectedKeyFrameIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(),ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") { }
    }
}
