namespace Client.Configuration.Application.Settings
{
    using System.Windows;

    /// <summary>
    /// <para>
    /// Class for converting from application settings types (DependencyObject)
    /// to settings suitable for serialziation (xml).
    /// </para>
    /// <para>
    /// Reason for this is that DependencyProperties cannot be serialized.
    /// </para>
    /// </summary>
    public static class XmlDOConverter
    {
        /// <summary>
        /// A null input throws. The result copies only FilePath.
        /// </summary>
        internal static UserSettings ConvertToUserSettings(UserSettingsXml xml)
        {
            if (xml == null)
            {
                throw new System.ArgumentNullException("xml");
            }

            return new UserSettings
            {
                FilePath = xml.FilePath
            };
        }

        /// <summary>
        /// Copies only FilePath.
        /// </summary>
        internal static UserSettingsXml ConvertToUserSettingsXml(UserSettings userSettings)
        {
            return new UserSettingsXml
            {
                FilePath = userSettings.FilePath
            };
        }


        /// <summary>
        /// Null gives the default GridLength. Parsing uses the invariant culture, so "1.5*" is read
        /// the same on every locale. Input that is not valid throws.
        /// </summary>
        public static GridLength ConvertToGridLength(string gridLength)
        {
            if (gridLength == null)
            {
                return new GridLength();
            }

            var glConverter = new GridLengthConverter();
            return (GridLength)glConverter.ConvertFromInvariantString(gridLength);
        }

        /// <summary>
        /// Produces invariant-culture text, such as "Auto", "2*" or "120", that ConvertToGridLength
        /// reads back.
        /// </summary>
        public static string ConvertToString(GridLength gridLength)
        {
            var glConverter = new GridLengthConverter();
            return glConverter.ConvertToInvariantString(gridLength);
        }
    }
}
