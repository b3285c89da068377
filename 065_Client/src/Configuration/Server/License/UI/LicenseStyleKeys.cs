/*
 * Holds the style resource key names for the license UI as static properties, so code can refer to
 * a style without repeating its literal name.
 */
namespace Client.Configuration.Server.License.UI
{
    public static class LicenseStyleKeys
    {
        /// <summary>
        /// Each getter returns a fixed literal that must match a resource key, or lookups of that
        /// style will fail.
        /// </summary>
        public static string TitleBorderDefaultStyleKey
        {
            get { return "TitleBorderStyle"; }
        }

        public static string StackPanelInHeaderDefaultStyleKey
        {
            get { return "StackPanelInHeaderStyle"; }
        }

        public static string TextBlockTitle1DefaultStyleKey
        {
            get { return "TextBlockTitle1Style"; }
        }

        public static string TextBlockTitle2DefaultStyleKey
        {
            get { return "TextBlockTitle2Style"; }
        }
    }
}
