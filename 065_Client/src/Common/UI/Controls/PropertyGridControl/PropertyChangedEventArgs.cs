namespace Client.Common.UI.Controls.PropertyGridControl
{
    using System;

    /// <summary>
    /// The user changed a row of a <see cref="PropertyGrid"/> (its value or whether it takes part).
    /// </summary>
    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(IPropertyGridRow row)
        {
            Row = row;
        }

        public IPropertyGridRow Row { get; }
    }
}
