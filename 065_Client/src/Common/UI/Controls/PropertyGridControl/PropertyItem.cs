namespace Client.Common.UI.Controls.PropertyGridControl
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The row of a <see cref="PropertyGrid"/> a custom type editor is attached to; it shows the editor the type
    /// editor resolved.
    /// </summary>
    public class PropertyItem : ContentControl
    {
        public PropertyItem(IPropertyGridRow row)
        {
            Row = row;
        }

        public IPropertyGridRow Row { get; }

        public FrameworkElement Editor
        {
            get => Content as FrameworkElement;
            set => Content = value;
        }
    }
}
