namespace Client.Configuration.Cameras.Record.Private.Converters
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using Client.Common.UI.Controls;
    using Client.Configuration.Storage.Management.Data;

    /// <summary>
    /// ChartDataDescriptionConverter class
    /// </summary>
    internal class ChartDataDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value">parameter with data type object</param>
        /// <param name="targetType">parameter with data type Type</param>
        /// <param name="parameter">parameter with data type object</param>
        /// <param name="culture">parameter with data type CultureInfo</param>
        /// <returns>with object type</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var datas = new ObservableCollection<ChartDataDescription>();
            // With no model bound, an empty collection is returned so the chart draws no slices
            // rather than failing on the cast.
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return datas;
            }

            // Any bound value other than unset or null must be a StorageModel, or this cast
            // throws.
            var model = (StorageModel)value;
            datas.Add(new ChartDataDescription(model.RecordingsSize, Color.FromRgb(0, 157, 220)));
            datas.Add(new ChartDataDescription(model.Free, Color.FromRgb(141, 198, 63)));
            // Other use is whatever the recordings and free space do not account for, e.g.
            // capacity 1000, recordings 300, free 500 gives 200.
            var other = (long)(model.Capacity - model.RecordingsSize - model.Free);
            // Clamped at zero because recordings plus free can exceed capacity, and a negative
            // slice cannot be drawn.
            datas.Add(new ChartDataDescription(Math.Max(0, other), Color.FromRgb(237, 26, 59)));

            return datas;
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
