namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// Establish a markup extension for the ClosedTagFolderSelected image.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ClosedTagFolderSelectedExtension : ThemeImageExtension
    {
        /// <summary>
        /// File name for the image.
        /// </summary>
        public static readonly string ImageFileName = "ClosedTagFolderSelected.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ClosedTagFolderSelectedExtension"/> class. 
        /// </summary>
        public ClosedTagFolderSelectedExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "ClosedTagFolderSelected.png",
                "Client")
        {
        }
    }
}
