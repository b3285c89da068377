namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// Establish a markup extension for the Arrow-right-simple image.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ArrowRightSimpleExtension : ThemeImageExtension
    {
        /// <summary>
        /// File name for the image.
        /// </summary>
        public static readonly string ImageFileName = "Arrow-right-simple.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ArrowRightSimpleExtension"/> class. 
        /// </summary>
        public ArrowRightSimpleExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "Arrow-right-simple.png",
                "Client")
        {
        }
    }
}
