namespace Client.Configuration.Cameras.ViewSettings.Private
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Client.Properties;

    /// <summary>
    /// Makes index list that is usually prepended to the entries of dropdown lists of Ptz presets.
    /// E.g. takes a list of Ptz preset names as input and returns a index list string where each element match its
    /// corresponding item in the item collection.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Reviewed.")]
    public class PtzPresetNameToIndexConverter : IMultiValueConverter
    {
        #region Public methods and operators

        /// <summary>
        /// Makes the index string with index for given camera's dropdown list.
        /// </summary>
        /// <param name="values">
        /// The values.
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
        /// The converted string.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return Binding.DoNothing;
            }

            // The index is computed only when exactly two bindings arrive: the preset name at
            // position 0 and the drop-down's ItemCollection at position 1.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            var presetName = values[0] as string;

            if (presetName == null)
            {
                return Binding.DoNothing;
            }

            var collection = values[1] as ItemCollection;

            if (collection == null)
            {
                return Binding.DoNothing;
            }

            if (targetType != typeof(string))
            {
                return Binding.DoNothing;
            }

            // The last item is always "Refresh"
            if (presetName == Resources.LiveView_Tools_RefreshPtzPresets)
            {
                return Binding.DoNothing;
            }

            // The index is 1-based: the first preset shows "1.". A name not found in the
            // collection gives IndexOf -1, which shows as "0.".
            var ptzIndex = collection.IndexOf(presetName) + 1;

            // Both the number and the format use the binding culture.
            return string.Format(culture, "{0}.", ptzIndex.ToString(culture));
        }

        /// <summary>
        /// Converts back - but since this method is not used it just throws a <see cref="NotSupportedException"/>.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetTypes">
        /// The target types.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// Nothing.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
