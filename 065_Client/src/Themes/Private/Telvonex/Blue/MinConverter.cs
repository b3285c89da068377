/*
 * Multi-binding converter that yields the smaller of two double lengths minus 2, never below 0;
 * for example, 100 and 40 give 38, and 1 and 5 give 0.
 */
namespace Client.Themes.Private.Telvonex.Blue 
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    public class MinConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Count() != 2)
            {
                // Any other count leaves the target unchanged; both values must be boxed doubles,
                // or the casts throw.
                return Binding.DoNothing;
            }
            double length1 = (double)values[0];
            double length2 = (double)values[1];

            return Math.Max(Math.Min(length1, length2) - 2, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
