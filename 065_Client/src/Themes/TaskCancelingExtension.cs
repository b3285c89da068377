/*
 * Markup extension for the TaskCanceling.png theme image: the parameterless constructor resolves
 * the theme service and image cache through ServiceResolver and passes them, with the file name
 * and "Client", to ThemeImageExtension.
 */
namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.DependencyInjection;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class TaskCancelingExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "TaskCanceling.png";

        public TaskCancelingExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }
}
