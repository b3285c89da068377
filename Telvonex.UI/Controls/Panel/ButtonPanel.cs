namespace Telvonex.UI.Controls.Panel
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Row of dialog buttons, laid out from the right with a gap between them.
    /// </summary>
    public class ButtonPanel : StackPanel
    {
        public ButtonPanel()
        {
            Orientation = Orientation.Horizontal;
            HorizontalAlignment = HorizontalAlignment.Right;
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            if (visualAdded is FrameworkElement element && element.ReadLocalValue(MarginProperty) == DependencyProperty.UnsetValue)
            {
                element.Margin = new Thickness(6, 0, 0, 0);
            }
        }
    }
}
