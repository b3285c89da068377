/*
 * Lets a plain bound number drive a grid row's height: each change of the attached value on a
 * RowDefinition runs the callback, which sets Height to a fixed pixel length.
 */
namespace Client.Common.UI.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    public static class RowDefinitionBehaviors
    {
        /// <summary>
        /// The callback runs only when the value changes, so setting the same number again leaves
        /// Height untouched.
        /// </summary>
        public static readonly DependencyProperty GridLengthInPixelsProperty = DependencyProperty.RegisterAttached(
            "GridLengthInPixels",
            typeof(double),
            typeof(RowDefinition),
            new PropertyMetadata(OnGridLengthInPixelsChanged));

        public static double GetGridLengthInPixels(DependencyObject dependencyObject)
        {
            return (double)dependencyObject.GetValue(GridLengthInPixelsProperty);
        }

        public static void SetGridLengthInPixels(DependencyObject dependencyObject, double value)
        {
            dependencyObject.SetValue(GridLengthInPixelsProperty, value);
        }

        private static void OnGridLengthInPixelsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // The cast requires the target to be a RowDefinition; on any other object it throws
            // here.
            var rowDefinition = (RowDefinition)dependencyObject;
            // A bare number gives a pixel-unit GridLength, so setting 120 makes a fixed 120-pixel
            // row.
            rowDefinition.Height = new GridLength((double)e.NewValue);
        }
    }
}
