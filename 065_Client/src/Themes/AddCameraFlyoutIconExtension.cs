namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// Establish a markup extension for the AddCameraFlyoutIcon image.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddCameraFlyoutIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// File name for the image.
        /// </summary>
        public static readonly string ImageFileName = "AddCameraFlyoutIcon.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AddCameraFlyoutIconExtension"/> class. 
        /// </summary>
        public AddCameraFlyoutIconExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "AddCameraFlyoutIcon.png",
                "Client")
        {
        }
    }
}
