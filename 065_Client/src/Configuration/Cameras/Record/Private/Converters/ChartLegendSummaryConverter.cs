namespace Client.Configuration.Cameras.Record.Private.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using CA.Core.Text;
    using Client.Common.UI.Controls;
    using Client.Configuration.Storage.Management.Data;
    using Client.Properties;

    /// <summary>
    /// ChartLegendSummaryConverter
    /// </summary>
    internal class ChartLegendSummaryConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value">parameter with data type object</param>
        /// <param name="targetType">parameter with data type Type</param>
        /// <param name="parameter">parameter with data type object</param>
        /// <param name="culture">parameter with data type CultureInfo</param>
        /// <returns>with data type object</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                // With no model the total label still shows, but without a size.
                return new ChartLegendDescription(null, Resources.RecordingStorageSettings_CapacityTotal, null);
            }

            var model = (StorageModel)value;
            // The total shown is the raw capacity, independent of how the three parts are split.
            string size = DataSizeToString.GetByteSizeText(model.Capacity);
            // No colour is given because the total row has no matching chart slice.
            return new ChartLegendDescription(null, Resources.RecordingStorageSettings_CapacityTotal, size);
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">parameter with data type object</param>
        /// <param name="targetType">parameter with data type Type</param>
        /// <param name="parameter">parameter with data type object</param>
        /// <param name="culture">parameter with data type CultureInfo</param>
        /// <returns>with string type</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
