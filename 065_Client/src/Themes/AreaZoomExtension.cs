namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// The area zoom extension.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AreaZoomExtension : ThemeImageExtension
    {
        /// <summary>
        /// The image file name.
        /// </summary>
        public static readonly string ImageFileName = "AreaZoom.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AreaZoomExtension"/> class. 
        /// </summary>
        public AreaZoomExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "AreaZoom.png",
                "Client")
        {
        }
    }
}
