using System.Windows;

namespace Telvonex.UI.Extensions
{
    /// <summary>
    /// The column width a list sets on itself for its columns to bind to.
    /// </summary>
    public static class DataGridExtensions
    {
        public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached(
            "Width", typeof(double), typeof(DataGridExtensions), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.Inherits));

        public static double GetWidth(DependencyObject element)
        {
            return (double)element.GetValue(WidthProperty);
        }

        public static void SetWidth(DependencyObject element, double value)
        {
            element.SetValue(WidthProperty, value);
        }
    }
}
