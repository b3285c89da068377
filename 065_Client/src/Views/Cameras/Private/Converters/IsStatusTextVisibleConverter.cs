namespace Client.Views.Cameras.Private.Converters
{
    using System;
    using ViewFramePlayState = Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Markup;

    using Client.LiveView.Views.UI;

    /// <summary>
    /// The is status text visible converter.
    /// </summary>
    /// <inheritdoc />
    internal class IsStatusTextVisibleConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// The convert.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding not yet resolved yields UnsetValue, so casting the values below would
            // throw; a wrong count also means the XAML binding list does not match the five
            // positions read here.
            if (values == null || values.Length != 5 || values.Any(value => value == System.Windows.DependencyProperty.UnsetValue))
            {
                // DoNothing leaves the target's current visibility as it is rather than forcing a
                // value while inputs are incomplete.
                return System.Windows.Data.Binding.DoNothing;
            }

            // Text shows when value 0 is true or value 1 is false, values 2 and 3 are both false,
            // and the play state is not Stopped. For example, (false, false, false, false,
            // Playing) gives true, while any Stopped state gives false.
            return ((bool)values[0] || !(bool)values[1]) && !(bool)values[2] && !(bool)values[3]
                   && (ViewFramePlayState)values[4] != ViewFramePlayState.Stopped;
        }

        /// <summary>
        /// The convert back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// The <see cref="object[]"/>.
        /// </returns>
        /// <exception cref="System.NotSupportedException">Convert back is not implemented.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only: the target is never written back to the five sources.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The provide value.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use the converter inline as a markup extension without
            // declaring a resource.
            return this;
        }
    }
}
