namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// Establish a markup extension for the CameraNoContactWithServer image.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CameraNoContactWithServerExtension : ThemeImageExtension
    {
        /// <summary>
        /// File name for the image.
        /// </summary>
        public static readonly string ImageFileName = "CameraNoContactWithServer.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraNoContactWithServerExtension"/> class. 
        /// </summary>
        public CameraNoContactWithServerExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "CameraNoContactWithServer.png",
                "Client")
        {
        }
    }
}
