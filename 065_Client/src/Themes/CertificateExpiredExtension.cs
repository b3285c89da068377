/*
 * Markup extension for the certificate-expired theme image. Each instance resolves the theme
 * service and image cache from ServiceResolver and passes them to the base with the file name and
 * "Client".
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.DependencyInjection;

namespace Client.Themes
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CertificateExpiredExtension : Telvonex.Themes.ThemeImage.ThemeImageExtension
    {
        public CertificateExpiredExtension()
          : base(ServiceResolver.Resolve<Telvonex.Themes.IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
        /// <summary>
        /// Static initialisers run before any instance constructor, so this is already set when the
        /// constructor above reads it.
        /// </summary>
        public static readonly string ImageFileName = "CertificateExpired.png";
    }
}
