namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// Establish a markup extension for the AddEditCamerasMenuItem image.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddEditCamerasMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// File name for the image.
        /// </summary>
        public static readonly string ImageFileName = "AddEditCamerasMenuItem.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AddEditCamerasMenuItemExtension"/> class. 
        /// </summary>
        public AddEditCamerasMenuItemExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "AddEditCamerasMenuItem.png",
                "Client")
        {
        }
    }
}
