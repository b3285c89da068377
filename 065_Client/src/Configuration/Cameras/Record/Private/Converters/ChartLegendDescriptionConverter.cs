namespace Client.Configuration.Cameras.Record.Private.Converters
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using CA.Core.Text;
    using Client.Common.UI.Controls;
    using Client.Configuration.Storage.Management.Data;
    using Client.Properties;

    /// <summary>
    /// ChartLegendDescriptionConverter class
    /// </summary>
    internal class ChartLegendDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Convert method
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
                // Without a model the legend still lists all three labels, but with no colour and
                // no size.
                return GetDisabledLegendDescription();
            }

            var model = (StorageModel)value;

            // Everything not free counts as used; despite the name, this still includes the
            // recordings.
            var usedByOthers = model.Capacity - model.Free;
            // Recordings are capped at used space so the "other" figure below can never go
            // negative, e.g. capacity 1000, free 500, recordings 600 shows 500 recordings and 0
            // other.
            var recordingsSize = Math.Min(model.RecordingsSize, usedByOthers);
            string sizeRecordings = DataSizeToString.GetByteSizeText(recordingsSize);
            string sizeFree = DataSizeToString.GetByteSizeText(model.Free);
            // Recordings, free and other always add up to capacity here, unlike the chart slices,
            // which are clamped differently.
            string sizeOthers = DataSizeToString.GetByteSizeText(usedByOthers - recordingsSize);

            // The order and colours match the slices built by ChartDataDescriptionConverter, so
            // each legend row lines up with its slice.
            return new ObservableCollection<ChartLegendDescription>
            {
                new ChartLegendDescription(Color.FromRgb(0, 157, 220), Resources.RecordingStorageSettings_CapacityAcsUsed, sizeRecordings),
                new ChartLegendDescription(Color.FromRgb(141, 198, 63), Resources.RecordingStorageSettings_CapacityTotalFree, sizeFree),
                new ChartLegendDescription(Color.FromRgb(237, 26, 59), Resources.RecordingStorageSettings_CapacityOtherUsed, sizeOthers)
            };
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

        /// <summary>
        /// GetDisabledLegendDescription
        /// </summary>
        /// <returns>ObservableCollection of ChartLegendDescription</returns>
        private static ObservableCollection<ChartLegendDescription> GetDisabledLegendDescription()
        {
            // The rows keep the same order as the enabled legend so the layout does not shift when
            // a model arrives.
            return new ObservableCollection<ChartLegendDescription>
            {
                new ChartLegendDescription(null, Resources.RecordingStorageSettings_CapacityAcsUsed, null),
                new ChartLegendDescription(null, Resources.RecordingStorageSettings_CapacityTotalFree, null),
                new ChartLegendDescription(null, Resources.RecordingStorageSettings_CapacityOtherUsed, null)
            };
        }
    }
}
