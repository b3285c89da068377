namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// Establish a markup extension for the ClosedTagFolder image.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ClosedTagFolderExtension : ThemeImageExtension
    {
        /// <summary>
        /// File name for the image.
        /// </summary>
        public static readonly string ImageFileName = "ClosedTagFolder.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ClosedTagFolderExtension"/> class. 
        /// </summary>
        public ClosedTagFolderExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "ClosedTagFolder.png",
                "Client")
        {
        }
    }
}
