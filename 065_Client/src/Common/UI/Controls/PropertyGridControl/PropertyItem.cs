namespace Client.Common.UI.Controls.PropertyGridControl
{
    /// <summary>
    /// The row of a <see cref="PropertyGrid"/> a custom type editor is attached to.
    /// </summary>
    public class PropertyItem
    {
        public PropertyItem(IPropertyGridRow row)
        {
            Row = row;
        }

        public IPropertyGridRow Row { get; }
    }
}
