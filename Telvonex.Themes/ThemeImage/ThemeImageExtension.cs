using System;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Media;

namespace Telvonex.Themes.ThemeImage
{
    /// <summary>
    /// An image of the current theme: Themes/&lt;theme&gt;/&lt;file&gt; in the given assembly.
    /// </summary>
    [MarkupExtensionReturnType(typeof(ImageSource))]
    public abstract class ThemeImageExtension : MarkupExtension
    {
        private const string ImageUriFormat = "pack://application:,,,/{0};component/Themes/{1}/{2}";

        private readonly IThemeService themeService;

        private readonly IThemeImageCache themeImageCache;

        protected ThemeImageExtension(IThemeService themeService, IThemeImageCache themeImageCache, string imageFileName, string assemblyName)
        {
            this.themeService = themeService;
            this.themeImageCache = themeImageCache;
            this.ImageFileName = imageFileName;
            this.AssemblyName = assemblyName;
        }

        public string ImageFileName { get; }

        public string AssemblyName { get; }

        public Uri ImageUri => new Uri(string.Format(CultureInfo.InvariantCulture, ImageUriFormat, this.AssemblyName, this.themeService.CurrentTheme, this.ImageFileName));

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this.themeImageCache.GetImage(this.ImageUri);
        }
    }
}
