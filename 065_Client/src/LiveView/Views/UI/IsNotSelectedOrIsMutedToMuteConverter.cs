namespace Client.LiveView.Views.UI
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts IsSelected and IsMuted to IsMuted when they are !IsSelected and IsMuted is ok to set.
    /// </summary>
    public class IsNotSelectedOrIsMutedToMuteConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Missing or null inputs leave the target unchanged.
            if (values == null || values.Length < 2 || values[0] == null || values[1] == null)
            {
                return Binding.DoNothing;
            }
            else if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                // Can happen if HotspotViewFrame is removed. Then it goes to unloaded state and tries to set
                // IsSelected to false.
                return true;
            }

            var isSelected = (bool)values[0];
            var isMuted = (bool)values[1];

            // Muted when not selected or explicitly muted: selected and unmuted is the only case
            // that plays audio.
            return isSelected == false || isMuted == true;
        }

        /// <summary>
        /// One-way only; a two-way binding throws here.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
