using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    /// <summary>
    /// Gives true for a count above zero, e.g. 3 gives true and 0 gives false.
    /// </summary>
    public class CountToEnabledConverter : IValueConverter
    {
        /// <param name="value">The parameter is of type int.</param> 
        /// <param name="targetType">This parameter is not used.</param> 
        /// <param name="parameter">This parameter is not used.</param> 
        /// <param name="culture">This parameter is not used.</param> 
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-int value throws here rather than returning DoNothing.
            return (int) value > 0;
        }
        
        /// <param name="value">This parameter is not used.</param> 
        /// <param name="targetType">This parameter is not used.</param> 
        /// <param name="parameter">This parameter is not used.</param> 
        /// <param name="culture">This parameter is not used.</param> 
        /// <exception cref="NotSupportedException">This method is not supported.</exception> 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
