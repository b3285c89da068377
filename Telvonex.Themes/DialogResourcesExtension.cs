using System;
using System.Windows;
using System.Windows.Markup;

namespace Telvonex.Themes
{
    /// <summary>
    /// The resource dictionary dialogs take their look from; the application sets its source once
    /// its theme is known.
    /// </summary>
    [MarkupExtensionReturnType(typeof(ResourceDictionary))]
    public class DialogResourcesExtension : MarkupExtension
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
