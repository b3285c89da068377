namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// Establish a markup extension for the AddBookmarkToolBarIcon image.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddBookmarkToolBarIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// File name for the image.
        /// </summary>
        public static readonly string ImageFileName = "AddBookmarkToolBarIcon.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AddBookmarkToolBarIconExtension"/> class. 
        /// </summary>
        public AddBookmarkToolBarIconExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "AddBookmarkToolBarIcon.png",
                "Client")
        {
        }
    }
}
