namespace Client.Configuration.Cameras.ViewSettings.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Resources;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Client.Properties;

    /// <summary>
    /// Converts a list of Ptz preset names into a list of items to be put in the items list for a dropdown box.
    /// After the Ptz preset names, it adds a separator followed by a string (with given resource key)
    /// e.g. a "Refresh" item.
    /// </summary>
    public class PtzPresetNamesToItemsConverter : IValueConverter
    {
        /// <summary>
        /// Converts a list of all the Ptz preset names into a list of items to be put in the items list for a dropdown box.
        /// After the Ptz preset names, it adds a separator followed by a string (with given resource key).
        /// </summary>
        /// <param name="value">
        /// The list of Ptz preset names.
        /// </param>
        /// <param name="targetType">
        /// The type of the list of items.
        /// </param>
        /// <param name="parameter">
        /// Optional key for a resource to be shown after separator.
        /// </param>
        /// <param name="culture">
        /// The culture to use - not used.
        /// </param>
        /// <returns>
        /// The converted list of items.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the target's current items in place, so null or unset input
            // never clears the drop-down.
            if (value == null)
            {
                return Binding.DoNothing;
            }

            if (value.Equals(DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // The direct cast throws InvalidCastException if the bound value is not an
            // IList<string>.
            IList<string> allPtzPresetNames = (IList<string>)value;

            List<object> items = new List<object>();

            foreach (string ptzPresetName in allPtzPresetNames)
            {
                items.Add(ptzPresetName);
            }

            string resourceString;
            // The separator and trailing item are added only when a parameter is given. Without
            // one, the list holds just the preset names. For example, presets A and B with a
            // refresh key give A, B, separator, the refresh text.
            if (parameter != null)
            {
                items.Add(new Separator());

                // If the key is not found in the resources, GetString returns null, and that null
                // is still added as the last item after the separator.
                resourceString = GetString((string)parameter);

                items.Add(resourceString);
            }

            return items;
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// Throws exception.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets an optional resource string with given key. Returns null if the resource cannot be found.
        /// </summary>
        /// <param name="key">
        /// The key to search for.
        /// </param>
        /// <returns>
        /// The resource string with given key. Null if resource cannot be found.
        /// </returns>
        public static string GetString(string key)
        {
            if (key == null)
            {
                return null;
            }

            try
            {
                // ResourceManager.GetString returns null for a key that doesn't exist. The catch
                // covers only the case where the resource set itself is missing.
                return Resources.ResourceManager.GetString(key, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
