namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// The add view button extension.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddViewButtonExtension : ThemeImageExtension
    {
        /// <summary>
        /// The image file name.
        /// </summary>
        public static readonly string ImageFileName = "AddViewButton.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AddViewButtonExtension"/> class. 
        /// </summary>
        public AddViewButtonExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "AddViewButton.png",
                "Client")
        {
        }
    }
}
