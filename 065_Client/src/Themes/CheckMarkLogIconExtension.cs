namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// Establish a markup extension for the CheckMarkLogIcon image.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CheckMarkLogIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// File name for the image.
        /// </summary>
        public static readonly string ImageFileName = "CheckMarkLogIcon.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CheckMarkLogIconExtension"/> class. 
        /// </summary>
        public CheckMarkLogIconExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "CheckMarkLogIcon.png",
                "Client")
        {
        }
    }
}
