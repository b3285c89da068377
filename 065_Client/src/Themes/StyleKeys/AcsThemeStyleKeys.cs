using Client.Themes;

namespace Client.Themes.StyleKeys
{
    /// <summary>
    /// Common style keys.
    /// </summary>
    public static class AcsThemeStyleKeys
    {
        #region Section styles

        /// <summary>
        /// The light section style key.
        /// </summary>
        public static string LightSectionStyleKey
        {
            // These key strings must match the x:Key names of the styles in the theme resource
            // dictionaries, or the style lookup finds nothing.
            get
            {
                return "LightSectionStyleKey";
            }
        }

        /// <summary>
        /// The dark section style key.
        /// </summary>
        public static string DarkSectionStyleKey
        {
            get
            {
                return "DarkSectionStyleKey";
            }
        }

        /// <summary>
        /// The inversed section style key.
        /// </summary>
        public static string InversedSectionStyleKey
        {
            get
            {
                return "InversedSectionStyleKey";
            }
        }

        #endregion Section styles
    }
}
