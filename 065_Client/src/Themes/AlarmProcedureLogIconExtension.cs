namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// Establish a markup extension for the AlarmProcedureLogIcon image.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AlarmProcedureLogIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// File name for the image.
        /// </summary>
        public static readonly string ImageFileName = "AlarmProcedureLogIcon.png";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmProcedureLogIconExtension"/> class. 
        /// </summary>
        public AlarmProcedureLogIconExtension()
            : base(
                Telvonex.DependencyInjection.ServiceResolver.Resolve<IThemeService>(),
                Telvonex.DependencyInjection.ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
                "AlarmProcedureLogIcon.png",
                "Client")
        {
        }
    }
}
