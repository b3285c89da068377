using System;
using System.Windows;
using System.Windows.Markup;

namespace Telvonex.UI.Themes
{
    /// <summary>
    /// The resource dictionary the help viewer takes its look from; set once the theme is known.
    /// </summary>
    [MarkupExtensionReturnType(typeof(ResourceDictionary))]
    public class HelpViewerResourcesExtension : MarkupExtension
    {
        private static Uri themeUri;

        public static void SetTheme(Uri uri)
        {
            themeUri = uri;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return themeUri == null ? new ResourceDictionary() : new ResourceDictionary { Source = themeUri };
        }
    }
}
