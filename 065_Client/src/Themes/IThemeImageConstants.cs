namespace Client.Themes
{
    using System.Windows.Media;

    /// <summary>
    /// Provides constants for standard theme images.
    /// </summary>
    public interface IThemeImageConstants
    {
        /// <summary>
        /// The image used for keyframes.
        /// </summary>
        ImageSource KeyFrameImage { get; }
        
        /// <summary>
        /// The image used for selected keyframes.
        /// </summary>
        ImageSource SelectedKeyFrameImage { get; }
        
        /// <summary>
        /// The image used for search results.
        /// </summary>
        ImageSource SearchResultImage { get; }
    }
}
