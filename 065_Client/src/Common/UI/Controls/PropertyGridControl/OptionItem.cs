namespace Client.Common.UI.Controls.PropertyGridControl
{
    /// <summary>
    /// One choice of an <see cref="Options"/> row: the name shown and the value stored.
    /// </summary>
    public class OptionItem
    {
        public OptionItem(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }

        public override string ToString() => Name;
    }
}
