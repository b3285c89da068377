namespace Client.Views.Navigation.Basic.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Defines whether the sidebar should show the search bar or not.
    /// </summary>
    public class IsSearchOpenConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsSearchOpenConverter"/> class.
        /// </summary>
        public IsSearchOpenConverter()
        {
        }

        /// <summary>
        /// Takes the "CanCameraSearchBeInitiated", "IsFilterSet" and "IsCameraSearchInitiated"
        /// properties and returns a boolean.
        /// This gets used by the "View" when opening the search filter dialog.
        /// </summary>
        /// <param name="values">The camera search can be started value that is bound to the filter button.</param>
        /// <param name="targetType">The type to bind the value to, it must always be a boolean.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Culture (not used).</param>
        /// <returns>True if the filter popup should be shown, false otherwise.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An unset value means a binding has not resolved yet; DoNothing leaves the target as
            // it is instead of forcing it to false.
            if (values == null || values.Length == 0 || values.Any(value => value == DependencyProperty.UnsetValue))
            {
               return Binding.DoNothing;
            }

            // Null inputs or a count other than three hide the popup rather than failing on the
            // casts below.
            if (values.Any(value => value == null) || values.Length != 3)
            {
                return false;
            }

            // Search must be startable, and then either a filter is set or a search is already
            // running. Example: (true, false, true) gives true; (false, true, true) gives false.
            return (bool)values[0] && ((bool)values[1] || (bool)values[2]);
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetTypes">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Not used.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// The ProvideValue method returns an object that is set as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The converter that is set as the value.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning this instance lets XAML use the converter inline, without declaring it as
            // a resource.
            return this;
        }
    }
}
