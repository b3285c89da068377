namespace Client.Configuration.Cameras.CameraConfiguration
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Client.Properties;

    #endregion

    /// <summary>
    ///     Converts several binding values to a single one -
    ///     used on the device header when multiple devices are selected.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Naming", 
        "CA1704:IdentifiersShouldBeSpelledCorrectly", 
        MessageId = "Multi", 
        Justification =
            "FxCop do not like 'Multi' (prefers Multiple) but to name it otherwise would be confusing"
        )]
    public class CamerasToStringMultiConverter : IMultiValueConverter
    {
        #region Public Methods and Operators

        /// <summary>
        ///     The available cameras count is passed as the first value
        ///     and the selected camera count as the second.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int? availableCount = null;
            int? selectedCount = null;

            // Unset values occur while a binding is not resolved yet; DoNothing leaves the target
            // unchanged instead of showing wrong text.
            if (values == null || values.Length < 2 || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            // The casts throw if a bound value is not a boxed int, so both sources must be int.
            availableCount = (int)values[0];
            selectedCount = (int)values[1];

            // Case singular
            if (selectedCount == 1)
            {
                switch (availableCount)
                {
                    case 0:
                    {
                        return Resources.CurrentlyZeroCamerasOne;
                    }

                    case 1:
                    {
                        return Resources.CurrentlyOneCameraOne;
                    }

                    default:
                    {
                        // Format item 0 is the available count.
                        return string.Format(culture, Resources.CurrentNumberCamerasOne, availableCount);
                    }
                }
            }

            // Case plural
            switch (availableCount)
            {
                case 0:
                {
                    return string.Format(culture, Resources.CurrentlyZeroCamera, selectedCount);
                }

                case 1:
                {
                    return string.Format(culture, Resources.CurrentlyOneCamera, selectedCount);
                }

                default:
                {
                    // Format item 0 is the available count and item 1 the selected count.
                    return string.Format(culture, Resources.CurrentNumberCameras, availableCount, selectedCount);
                }
            }
        }

        /// <summary>
        /// Converts back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <exception cref="System.NotSupportedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The header is display-only, so converting back is not supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
