using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Configuration.Server.License.UI
{
    /// <summary>
    /// Puts a licence in the grace group (License_GroupGrace, the name ListLicensesDialog looks for)
    /// or in the licensed group, from its IsGrace flag.
    /// </summary>
    internal class IsGraceToGroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return Binding.DoNothing;
            }

            return (bool)value ? Properties.Resources.License_GroupGrace : Properties.Resources.License_Licensed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
